using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Weldevik.Collections;

namespace Weldevik
{
    /// <summary>
    /// A set of extensions for <see cref="IEnumerable{T}"/>.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// This comparer turns an equality delegate into an IEqualityComparer for LINQ set
        /// operations.
        /// </summary>
        private class EqualityComparer<T> : IEqualityComparer<T>
        {
            private readonly Func<T, T, bool> _equalityComparison;

            public EqualityComparer(Func<T, T, bool> equalityComparison)
            {
                _equalityComparison = equalityComparison;
            }

            public bool Equals(T x, T y)
            {
                if (x == null)
                {
                    // Null handling is done here, so the delegate is never called with a null
                    // argument.
                    return y == null;
                }
                else if (y == null)
                {
                    return false;
                }
                return _equalityComparison(x, y);
            }

            public int GetHashCode(T obj)
            {
                // Every item gets the same hash so that equality is decided only by the delegate.
                // Set operations therefore make O(n²) comparisons.
                return 0;
            }
        }

        /// <summary>
        /// Returns distinct elements from a sequence by using the comparer to compare values.
        /// </summary>
        /// <typeparam name="T">The type of the items in the enumerable.</typeparam>
        /// <param name="source">The enumerable to remove duplicates from.</param>
        /// <param name="comparer">The delegate that determines whether the the two parameters are equal.</param>
        /// <returns></returns>
        public static IEnumerable<T> DistinctExtended<T>(this IEnumerable<T> source, Func<T, T, bool> comparer)
        {
            Diagnostics.Checks.CheckArgNotNull(source, nameof(source));
            // A null comparer is passed through as null, and Distinct then uses the default
            // equality.
            return source.Distinct(comparer == null ? null : new EqualityComparer<T>(comparer));
        }

        private class MemberComparer<TClass, TMember> : IEqualityComparer<TClass>
        {
            private readonly Expression<Func<TClass, TMember>> _member;

            public MemberComparer(Expression<Func<TClass, TMember>> member)
            {
                _member = member;
            }

            public bool Equals(TClass x, TClass y)
            {
                if (x == null)
                {
                    return y == null;
                }
                else if (y == null)
                {
                    return false;
                }

                TMember rightValue = ExpressionExtensions.GetMemberValue(x, _member);
                TMember leftValue = ExpressionExtensions.GetMemberValue(y, _member);

                // Two items are equal when the chosen member values are equal under object.Equals,
                // including two nulls.
                return Equals(rightValue, leftValue);
            }

            public int GetHashCode(TClass obj)
            {
                // The constant hash sends every item to the delegate, so distinctness depends only
                // on the member values.
                return 0;
            }
        }

        /// <summary>
        /// Returns distinct elements from a sequence by using the member to compare values.
        /// </summary>
        /// <typeparam name="TClass">The type of the items in the enumerable.</typeparam>
        /// <typeparam name="TMember">The type of the member being compared.</typeparam>
        /// <param name="source">The enumerable to remove duplicates from.</param>
        /// <param name="member">An expression specifying which member to use for comparison.</param>
        public static IEnumerable<TClass> DistinctExtended<TClass, TMember>(this IEnumerable<TClass> source, Expression<Func<TClass, TMember>> member)
        {
            Diagnostics.Checks.CheckArgNotNull(source, nameof(source));
            return source.Distinct(member == null ? null : new MemberComparer<TClass, TMember>(member));
        }

        /// <summary>
        /// Produces the set difference of two sequences by using the specified IEqualityComparer<T> to compare values.
        /// </summary>
        /// <typeparam name="T">The types of the items in the enumerable.</typeparam>
        /// <param name="first">The first enumerable.</param>
        /// <param name="second">
        /// The second enumerable whose elements that also occur in the first 
        /// enumerable will cause those elements to be removed from the returned enumerable.
        /// </param>
        /// <param name="comparer">The delegate that determines whether the the two parameters are equal.</param>
        public static IEnumerable<T> ExceptExtended<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> comparer)
        {
            // No argument checks are made here, so a null first or second throws from Except.
            return first.Except(second, comparer == null ? null : new EqualityComparer<T>(comparer));
        }

        /// <summary>
        /// Produces the set intersection of two sequences by using the specified IEqualityComparer<T> to compare values.
        /// </summary>
        /// <typeparam name="T">The types of the items in the enumerable.</typeparam>
        /// <param name="first">The first enumerable.</param>
        /// <param name="second">The second enumerable whose elements that also occur in the first enumerable.</param>
        /// <param name="comparer">The delegate that determines whether the the two parameters are equal.</param>
        public static IEnumerable<T> IntersectExtended<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> comparer)
        {
            // The result keeps the order of first and holds each equal group once.
            return first.Intersect(second, comparer == null ? null : new EqualityComparer<T>(comparer));
        }

        /// <summary>
        /// Sorts the elements of a sequence in ascending order by using a delegated comparison.
        /// </summary>
        /// <typeparam name="TSource">The types of the items in the enumerable.</typeparam>
        /// <typeparam name="TKey">The types of the keys returned by <paramref name="keySelector"/>.</typeparam>
        /// <param name="source">The enumerable to sort.</param>
        /// <param name="keySelector">A function to extract a key from an element.</param>
        /// <param name="comparison">The delegate that determines the order of the keys.</param>
        public static IOrderedEnumerable<TSource> OrderByExtended<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Comparison<TKey> comparison)
        {
            // A null comparison falls back to the key type's default ordering; OrderBy is stable,
            // so equal keys keep their source order.
            return comparison != null ? source.OrderBy(keySelector, new ComparisonComparer<TKey>(comparison)) : source.OrderBy(keySelector);
        }

        /// <summary>
        /// Sorts the elements of a sequence in descending order by using a delegated comparison.
        /// </summary>
        /// <typeparam name="TSource">The types of the items in the enumerable.</typeparam>
        /// <typeparam name="TKey">The types of the keys returned by <paramref name="keySelector"/>.</typeparam>
        /// <param name="source">The enumerable to sort.</param>
        /// <param name="keySelector">A function to extract a key from an element.</param>
        /// <param name="comparison">The delegate that determines the order of the keys.</param>
        public static IOrderedEnumerable<TSource> OrderByDescendingExtended<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Comparison<TKey> comparison)
        {
            // Descending ordering is also stable, so items with equal keys keep their source
            // order.
            return comparison != null ? source.OrderByDescending(keySelector, new ComparisonComparer<TKey>(comparison)) : source.OrderByDescending(keySelector);
        }
    }
}
