using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Weldevik.Collections;

namespace Weldevik
{
    /// <summary>
    /// Extensions for collections, including <see cref="IList{T}"/>, 
    /// <see cref="List{T}"/>, <see cref="ICollection{T}"/>, 
    /// <see cref="ConcurrentBag{T}"/>, <see cref="HashSet{T}"/>, 
    /// <see cref="IEnumerable{T}"/>, <see cref="Array"/>, etc.
    /// 
    /// All of the extension methods are null safe, and failures are
    /// defined silently to simplify code.
    /// </summary>
    public static class CollectionExtensions
    {
        // --------------------------------------------------------------
        // ICollection<T>
        // --------------------------------------------------------------

        /// <summary>
        /// Returns true if the <see cref="ICollection{T}"/> is either null or empty;
        /// otherwise returns false.
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            // Check the count, which covers an empty collection
            return collection == null || collection.Count == 0;
        }

        /// <summary>
        /// Returns true if the [] is either null or empty;
        /// otherwise returns false.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this T[] array)
        {
            // Check the length, which covers an empty collection
            return array == null || array.Length == 0;
        }

        /// <summary>
        /// Returns true if both <see cref="ICollection{T}"/>s are non-null and
        /// contain the same values; otherwise returns false.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static Boolean IsEqualTo<T>(this ICollection<T> value1, ICollection<T> value2)
        {
            // References are the same (could both be null), return true
            if (ReferenceEquals(value1, value2))
            {
                // Same reference, including both null, counts as equal without walking either
                // collection.
                return true;
            }

            // Not the same reference and one or both are null return false
            if (value1 == null || value2 == null)
            {
                return false;
            }

            // Check the count
            var count1 = value1.Count;
            // Counts are compared first so collections of different size are rejected without
            // enumerating them.
            var count2 = value2.Count;
            if (count1 != count2)
            {
                return false;
            }

            // Check every value
            using (var enumerator1 = value1.GetEnumerator())
            using (var enumerator2 = value2.GetEnumerator())
            {
                // Items are compared pairwise in enumeration order, so two sets holding the same
                // items in a different order compare as unequal.
                while (enumerator1.MoveNext())
                {
                    // With equal counts the second enumerator should not run out first; if it
                    // does, the loop stops and the collections are reported equal.
                    if (!enumerator2.MoveNext())
                    {
                        break;
                    }

                    // object.Equals is used so a null item matches only another null item, and
                    // value types are boxed for the comparison.
                    if (!object.Equals(enumerator1.Current, enumerator2.Current))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Returns false if both <see cref="ICollection{T}"/>s are non-null and
        /// contain the same values; otherwise returns true.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static bool IsNotEqualTo<T>(this ICollection<T> value1, ICollection<T> value2)
        {
            // Two null collections are equal, so this returns false for them; one null and one
            // non-null gives true.
            return !IsEqualTo(value1, value2);
        }

        /// <summary>
        /// Returns true if both [] are non-null and
        /// contain the same values; otherwise returns false.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static Boolean IsEqualTo<T>(this T[] value1, T[] value2)
        {
            // References are the same (could both be null), return true
            if (ReferenceEquals(value1, value2))
            {
                return true;
            }

            // Not the same reference and one or both are null return false
            if (value1 == null || value2 == null)
            {
                return false;
            }

            // Check the count
            var count1 = value1.Length;
            var count2 = value2.Length;
            if (count1 != count2)
            {
                return false;
            }

            // Check every value
            for (var i = 0; i < count1; i++)
            {
                T item1 = value1[i];
                T item2 = value2[i];
                // Arrays are compared element by element at the same index; for example {1,2} and
                // {2,1} are unequal.
                if (!object.Equals(item1, item2))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false if both [] are non-null and
        /// contain the same values; otherwise returns true.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static bool IsNotEqualTo<T>(this T[] value1, T[] value2)
        {
            return !IsEqualTo(value1, value2);
        }

        /// <summary>
        /// Returns true if index is >= 0 and < count, else false
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static bool IsValidIndex(this ICollection collection, int index)
        {
            // A null collection has no valid index, so any index returns false rather than
            // throwing.
            return collection != null && index >= 0 && index < collection.Count;
        }

        /// <summary>
        /// Adds the item to the collection if the collection and item are not <c>null</c>; otherwise does nothing.
        /// </summary>
        /// <typeparam name="T">The type of the collection.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="item">The item.</param>
        public static ICollection<T> AddIfNotNull<T>(this ICollection<T> collection, T item)
        {
            // For a non-nullable value type item is never null, so the add always happens when the
            // collection exists.
            if (collection != null && item != null)
            {
                collection.Add(item);
            }
            return collection;
        }

        /// <summary>
        /// Inserts the item into the collection if the collection and item are not <c>null</c>; otherwise does nothing.
        /// </summary>
        /// <typeparam name="T">The type of the collection.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="index">The index to insert the item at.</param>
        /// <param name="item">The item.</param>
        public static ICollection<T> InsertIfNotNull<T>(this IList<T> collection, int index, T item)
        {
            if (collection != null && item != null)
            {
                // The index is not checked here, so an out-of-range index throws from the list
                // itself.
                collection.Insert(index, item);
            }
            return collection;
        }

        /// <summary>
        /// Adds each item to the collection.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="items"></param>
        public static ICollection<T> AddAll<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            // Adding a collection to itself is skipped, because enumerating a collection while
            // adding to it would fail.
            if (collection != null && items != null && !Equals(collection, items))
            {
                foreach (T item in items)
                {
                    collection.Add(item);
                }
            }
            return collection;
        }

        /// <summary>
        /// Inserts the items starting at the specified index.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="index"></param>
        /// <param name="items"></param>
        public static ICollection<T> InsertAll<T>(this IList<T> collection, int index, IEnumerable<T> items)
        {
            if (collection != null && items != null && !Equals(collection, items))
            {
                foreach (T item in items)
                {
                    // The index advances after each insert so the items keep their source order;
                    // inserting {a,b} at 2 puts a at 2 and b at 3.
                    collection.Insert(index++, item);
                }
            }
            return collection;
        }

        /// <summary>
        /// Clears all of the items from the collection and inserts all of the new items into the collection.
        /// </summary>
        /// <typeparam name="T">The type of the collection.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="items">The items.</param>
        public static ICollection<T> SetAll<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection != null)
            {
                // The items are copied before Clear, so passing the collection itself, or a view
                // over it, still ends with its original contents instead of an empty one.
                List<T> asList = items != null ? new List<T>(items) : new List<T>();
                collection.Clear();
                foreach (T item in asList)
                {
                    collection.Add(item);
                }
            }
            return collection;
        }

        /// <summary>
        /// Removes all equal items from the collection.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="items"></param>
        public static ICollection<T> RemoveAll<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection != null && items != null)
            {
                foreach (T item in items)
                {
                    // Remove takes out only the first equal item each time, so one entry in items
                    // removes one matching entry from the collection.
                    collection.Remove(item);
                }
            }
            return collection;
        }

        /// <summary>
        /// Removes all items from the collection where the predicate evaluates to true.
        /// </summary>
        /// <typeparam name="T">The type of the collection.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="predicate">The predicate.</param>
        public static ICollection<T> RemoveWhere<T>(this ICollection<T> collection, Predicate<T> predicate)
        {
            // Check for null and return
            if (collection == null || predicate == null)
            {
                // We can remove 0 entries from a null collection
                return collection;
            }

            // Check the type of collection since we can quickly remove from some types
            if (collection is IList<T> list)
            {
                // Remove all from the IList
                for (var i = list.Count - 1; i >= 0; i--)
                {
                    // Walking from the end keeps the lower indices valid while RemoveAt shifts
                    // later items down.
                    T item = list[i];
                    if (predicate(item))
                    {
                        // If the predicate agrees, remove the item
                        list.RemoveAt(i);
                    }
                }

                return collection;
            }

            // Only the concrete HashSet is matched here; other set types go through the generic
            // path below.
            if (collection is HashSet<T> set)
            {
                // Remove all from the ISet
                set.RemoveWhere(predicate);

                return collection;
            }

            // Fall back on generic collection
            var items = collection.Where(x => predicate(x)).ToList();
            foreach (T item in items)
            {
                collection.Remove(item);
            }

            return collection;
        }

        /// <summary>
        /// Finds the given predicate test within the collection.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="predicate"></param>
        /// <returns>-1 if no entry is found</returns>
        public static int FindIndex<T>(this IEnumerable<T> collection, Func<T, bool> predicate)
        {
            if (collection != null && predicate != null)
            {
                // The index counts enumeration position, so it matches list positions only for
                // ordered sources.
                var index = 0;
                foreach (T item in collection)
                {
                    if (predicate(item))
                    {
                        // The first match wins; later matching items are never tested.
                        return index;
                    }
                    index++;
                }
            }

            // -1 is also returned for a null collection or a null predicate, the same as when
            // nothing matches.
            return -1;
        }

        /// <summary>
        /// Executes the given action against each item; if either parameter is null,
        /// nothing will occur.
        /// </summary>
        /// <typeparam name="T">The type of the collection.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="action">The action.</param>
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            if (collection == null || action == null)
            {
                return;
            }

            foreach (T item in collection)
            {
                action(item);
            }
        }

        /// <summary>
        /// Creates a snapshot as a <see cref="ReadOnlyCollection{TItem}"/> from the items.
        /// </summary>
        /// <typeparam name="TItem">The type of the item.</typeparam>
        /// <param name="items">The items.</param>
        /// <returns></returns>
        public static ReadOnlyCollection<TItem> AsReadOnlyCollection<TItem>(this IEnumerable<TItem> items)
        {
            // Convert to a snapshot list
            var list = items?.ToList() ?? new List<TItem>();

            // Create a wrapper for the list to disable write methods
            var collection = new ReadOnlyCollection<TItem>(list);
            // Because the items are copied first, later changes to the source do not show through
            // the returned collection.
            return collection;
        }

        /// <summary>
        /// Creates a new <see cref="ObservableCollection{TItem}"/> with the given items.
        /// If items is <c>null</c>, an empty collection is returned.
        /// </summary>
        /// <typeparam name="TItem">The type of the item.</typeparam>
        /// <param name="items">The items.</param>
        /// <returns></returns>
        public static ObservableCollection<TItem> AsObservableCollection<TItem>(this IEnumerable<TItem> items)
        {
            if (items == null)
            {
                return new ObservableCollection<TItem>();
            }
            // The observable collection copies the items, so it does not track changes to the
            // source.
            return new ObservableCollection<TItem>(items);
        }

        /// <summary>
        /// Creates a new <see cref="ReadOnlyObservableCollection{TItem}"/> with the given items.
        /// If items is <c>null</c>, an empty collection is returned.
        /// </summary>
        /// <typeparam name="TItem">The type of the item.</typeparam>
        /// <param name="items">The items.</param>
        /// <returns></returns>
        public static ReadOnlyObservableCollection<TItem> AsReadOnlyObservableCollection<TItem>(this IEnumerable<TItem> items)
        {
            var collection = AsObservableCollection(items);
            // The wrapper shares the new observable collection, which no other caller holds, so
            // its contents stay fixed.
            return new ReadOnlyObservableCollection<TItem>(collection);
        }

        /// <summary>
        /// Creates a new <see cref="HashSet{TItem}"/> with the given items.
        /// If items is <c>null</c>, an empty collection is returned.
        /// </summary>
        /// <typeparam name="TItem">The type of the item.</typeparam>
        /// <param name="items">The items.</param>
        /// <returns></returns>
        public static HashSet<TItem> AsHashSet<TItem>(this IEnumerable<TItem> items)
        {
            if (items == null)
            {
                return new HashSet<TItem>();
            }
            // Duplicate items collapse into one entry using the default equality comparer.
            return new HashSet<TItem>(items);
        }

        // --------------------------------------------------------------
        // IList<T>
        // --------------------------------------------------------------

        /// <summary>
        ///  Search the entire sorted list for an element using the default comparer and returns the zero-based index of the element.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="item"></param>
        /// <param name="index">The zero-based index of the specified value in the sorted list, if found; otherwise the index of the sorted position where value should be inserted.</param>
        /// <returns>True if the value was found; otherwise false.</returns>
        public static bool BinarySearch<T>(this IList<T> list, T item, out int index)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));

            // The list must already be sorted by the same comparer; otherwise the result is
            // meaningless.
            return PerformBinarySearch(list, null, item, 0, list.Count, out index);
        }

        /// <summary>
        /// Search the entire sorted list for an element using the specified comparer and returns the zero-based index of the element.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="comparer"></param>
        /// <param name="item"></param>
        /// <param name="index">The zero-based index of the specified value in the sorted list, if found; otherwise the index of the sorted position where value should be inserted.</param>
        /// <returns>True if the value was found; otherwise false.</returns>
        public static bool BinarySearch<T>(this IList<T> list, IComparer<T> comparer, T item, out int index)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));

            return PerformBinarySearch(list, comparer, item, 0, list.Count, out index);
        }

        /// <summary>
        /// Search the entire sorted list for an element using the specified comparison and returns the zero-based index of the element.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="comparison"></param>
        /// <param name="item"></param>
        /// <param name="index">The zero-based index of the specified value in the sorted list, if found; otherwise the index of the sorted position where value should be inserted.</param>
        /// <returns>True if the value was found; otherwise false.</returns>
        public static bool BinarySearch<T>(this IList<T> list, Comparison<T> comparison, T item, out int index)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));

            // A null comparison falls back to the default comparer inside the search.
            return PerformBinarySearch(list, comparison == null ? null : new ComparisonComparer<T>(comparison), item, 0, list.Count, out index);
        }

        /// <summary>
        /// Search the sorted list for an element using the default comparer and returns the zero-based index of the element.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="item"></param>
        /// <param name="startIndex"></param>
        /// <param name="count"></param>
        /// <param name="index">The zero-based index of the specified value in the sorted list, if found; otherwise the index of the sorted position where value should be inserted.</param>
        /// <returns>True if the value was found; otherwise false.</returns>
        public static bool BinarySearch<T>(this IList<T> list, T item, int startIndex, int count, out int index)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));
            // The range must lie inside the list: startIndex plus count must not exceed
            // list.Count.
            Diagnostics.Checks.CheckIndexCountArgInRange(startIndex, nameof(startIndex), count, nameof(count), 0, list.Count);

            return PerformBinarySearch(list, null, item, startIndex, count, out index);
        }

        /// <summary>
        /// Search the sorted list for an element using the specified comparer and returns the zero-based index of the element.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="comparer"></param>
        /// <param name="item"></param>
        /// <param name="startIndex"></param>
        /// <param name="count"></param>
        /// <param name="index">The zero-based index of the specified value in the sorted list, if found; otherwise the index of the sorted position where value should be inserted.</param>
        /// <returns>True if the value was found; otherwise false.</returns>
        public static bool BinarySearch<T>(this IList<T> list, IComparer<T> comparer, T item, int startIndex, int count, out int index)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));
            Diagnostics.Checks.CheckIndexCountArgInRange(startIndex, nameof(startIndex), count, nameof(count), 0, list.Count);

            return PerformBinarySearch(list, comparer, item, startIndex, count, out index);
        }

        /// <summary>
        /// Search the sorted list for an element using the specified comparison and returns the zero-based index of the element.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="comparison"></param>
        /// <param name="item"></param>
        /// <param name="startIndex"></param>
        /// <param name="count"></param>
        /// <param name="index">The zero-based index of the specified value in the sorted list, if found; otherwise the index of the sorted position where value should be inserted.</param>
        /// <returns>True if the value was found; otherwise false.</returns>
        public static bool BinarySearch<T>(this IList<T> list, Comparison<T> comparison, T item, int startIndex, int count, out int index)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));
            // Unlike the whole-list overload, this overload rejects a null comparison.
            Diagnostics.Checks.CheckArgNotNull(comparison, nameof(comparison));
            Diagnostics.Checks.CheckIndexCountArgInRange(startIndex, nameof(startIndex), count, nameof(count), 0, list.Count);

            return PerformBinarySearch(list, comparison == null ? null : new ComparisonComparer<T>(comparison), item, startIndex, count, out index);
        }

        /// <summary>
        /// Searches list[index .. index+count-1] and reports either the first equal position or the
        /// insertion point.
        /// </summary>
        private static bool PerformBinarySearch<T>(IList<T> list, IComparer<T> comparer, T item, int index, int count, out int indexInList)
        {
            // An empty list has only one insertion point, position 0.
            if (list.Count == 0)
            {
                indexInList = 0;
                return false;
            }

            if (comparer == null)
            {
                comparer = Comparer<T>.Default;
            }

            var first = index;
            var last = index + count - 1;

            while (last >= first)
            {
                // For a list of 10 with first 0 and last 9, the midpoint is 4; the sum stays far
                // below int.MaxValue for any list size.
                indexInList = (last + first) / 2;
                int compareResult = comparer.Compare(item, list[indexInList]);
                if (compareResult < 0)
                {
                    last = indexInList - 1;
                }
                else if (compareResult > 0)
                {
                    first = indexInList + 1;
                }
                else
                {
                    // The search walks back over equal neighbours so the first of several
                    // duplicates is returned. For {1,2,2,2,3} searching 2 gives 1.
                    while (indexInList > index && comparer.Compare(item, list[indexInList - 1]) == 0)
                    {
                        indexInList--;
                    }

                    return true;
                }
            }

            // When nothing matches, first is where the item would be inserted to keep the order;
            // searching 4 in {1,3,5} gives 2.
            indexInList = first;
            return false;
        }

        /// <summary>
        /// Sorts the elements in a range of elements in a list using the default comparer.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        public static void QuickSort<T>(this IList<T> list)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));

            // Sorting is done in place and is not stable, so equal items may change their relative
            // order.
            PerformQuickSort(list, null, 0, list.Count);
        }

        /// <summary>
        /// Sorts the elements in a range of elements in a list using the specified comparer.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="comparer"></param>
        public static void QuickSort<T>(this IList<T> list, IComparer<T> comparer)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));

            PerformQuickSort(list, comparer, 0, list.Count);
        }

        /// <summary>
        /// Sorts the elements in a range of elements in a list using the specified comparison.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="comparison"></param>
        public static void QuickSort<T>(this IList<T> list, Comparison<T> comparison)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));

            PerformQuickSort(list, comparison == null ? null : new ComparisonComparer<T>(comparison), 0, list.Count);
        }

        /// <summary>
        /// Sorts the elements in a range of elements in a list using the default comparer.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="index"></param>
        /// <param name="count"></param>
        public static void QuickSort<T>(this IList<T> list, int index, int count)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));
            // The index must point at an existing item, so a range cannot start on an empty list
            // even with count 0.
            Diagnostics.Checks.CheckIndexArgInRange(index, nameof(index), list.Count - 1);
            // The count may not run past the end of the list.
            Diagnostics.Checks.CheckCountArgInRange(count, nameof(count), list.Count - index);

            PerformQuickSort(list, null, index, count);
        }

        /// <summary>
        /// Sorts the elements in a range of elements in a list using the specified comparison.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="comparison"></param>
        /// <param name="index"></param>
        /// <param name="count"></param>
        public static void QuickSort<T>(this IList<T> list, Comparison<T> comparison, int index, int count)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));
            Diagnostics.Checks.CheckIndexArgInRange(index, nameof(index), list.Count - 1);
            Diagnostics.Checks.CheckCountArgInRange(count, nameof(count), list.Count - index);

            PerformQuickSort(list, comparison == null ? null : new ComparisonComparer<T>(comparison), index, count);
        }

        /// <summary>
        /// Sorts the elements in a range of elements in a list using the specified comparer.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="comparer"></param>
        /// <param name="index"></param>
        /// <param name="count"></param>
        public static void QuickSort<T>(this IList<T> list, IComparer<T> comparer, int index, int count)
        {
            Diagnostics.Checks.CheckArgNotNull(list, nameof(list));
            Diagnostics.Checks.CheckIndexArgInRange(index, nameof(index), list.Count - 1);
            Diagnostics.Checks.CheckCountArgInRange(count, nameof(count), list.Count - index);

            PerformQuickSort(list, comparer, index, count);
        }

        /// <summary>
        /// Sorts list[index .. index+count-1]; ranges of zero or one item are already sorted and
        /// are left untouched.
        /// </summary>
        private static void PerformQuickSort<T>(IList<T> list, IComparer<T> comparer, int index, int count)
        {
            var low = index;
            var high = index + count - 1;
            if (low < high)
            {
                if (comparer == null)
                {
                    comparer = Comparer<T>.Default;
                }

                QuickSortRecursive(list, comparer, low, high);
            }
        }

        private static void QuickSortRecursive<T>(IList<T> list, IComparer<T> comparer, int low, int high)
        {
            int i = low, j = high;
            // The pivot value is copied before partitioning, so swaps that move the middle element
            // do not change it.
            T pivot = list[(low + high) / 2];
            do
            {
                // Both scans stop on an item equal to the pivot, which keeps i and j inside the
                // range without bounds checks.
                while (comparer.Compare(list[i], pivot) < 0)
                {
                    i++;
                }

                while (comparer.Compare(list[j], pivot) > 0)
                {
                    j--;
                }

                // After the swap both sides step past the exchanged items, so each partition
                // strictly shrinks.
                if (i <= j)
                {
                    (list[j], list[i]) = (list[i], list[j]);
                    i++;
                    j--;
                }
            } while (i <= j);

            // When partitioning ends, j < i; [low..j] and [i..high] are sorted separately.
            // Recursion depth can grow with the list size for unfavourable inputs.
            if (low < j)
            {
                QuickSortRecursive(list, comparer, low, j);
            }

            if (i < high)
            {
                QuickSortRecursive(list, comparer, i, high);
            }
        }
    }
}
