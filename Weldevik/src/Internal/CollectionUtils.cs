/*
 * Small helpers that test whether a value is among a params list and wrap items into arrays or
 * lists. A null list counts as containing nothing, so Contains gives false and NotContains gives
 * true.
 */
using System.Collections;

namespace Weldevik.Internal;

internal static class CollectionUtils
{
    #region Methods

    public static bool Contains<T>(T? item, params T[]? elements)
    {
        // The static object.Equals treats two nulls as equal, so a null item matches a null
        // element.
        return elements != null && elements.Any(x => Equals(x, item));
    }

    public static bool Contains<T>(T? item, Func<T, bool> predicate, params T[]? elements)
    {
        // The item argument is not consulted here; the answer comes from the predicate alone.
        return elements != null && elements.Any(predicate);
    }

    public static bool Contains<T>(T? item, IEqualityComparer<T> comparer, params T[]? elements)
    {
        return elements != null && elements.Contains(item!, comparer);
    }

    public static bool NotContains<T>(T item, params T[]? elements)
    {
        return elements == null || !elements.Any(x => Equals(x, item));
    }

    public static bool NotContains<T>(T item, Func<T, bool> predicate, params T[]? elements)
    {
        return elements == null || !elements.Any(predicate);
    }

    public static bool NotContains<T>(T item, IEqualityComparer<T> comparer, params T[]? elements)
    {
        return elements == null || !elements.Contains(item, comparer);
    }

    public static T[] MakeArray<T>(params T[] items)
    {
        // Returns the params array itself, not a copy.
        return items;
    }

    public static object?[] MakeArray(IEnumerable items)
    {
        return items.Cast<object?>().ToArray();
    }

    public static List<T> MakeList<T>(params T[] items)
    {
        return items.ToList();
    }

    #endregion
}
