/*
 * Adapts delegate-based and member-based equality and ordering rules to the comparer arguments
 * that LINQ's Distinct, Except, Intersect, OrderBy and OrderByDescending expect. Each extension
 * wraps its delegate or expression in a private comparer. When that argument is null, the
 * extension falls back to the standard overload's default behaviour. The equality comparers return
 * a constant hash, so the wrapped delegate or the member values alone decide whether two items
 * match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Weldevik.Collections;
using static Weldevik.Diagnostics.Checks;

namespace Weldevik.Linq;

public static class EnumerableExtensions
{
    public static IEnumerable<T> DistinctExtended<T>(this IEnumerable<T> source, Func<T, T, bool> comparer)
    {
        CheckArgNotNull(source, nameof(source));
        // A null comparer is passed through to Distinct, which then uses the default equality for
        // T.
        return source.Distinct(comparer == null ? null : new EqualityComparer<T>(comparer));
    }

    public static IEnumerable<TClass> DistinctExtended<TClass, TMember>(this IEnumerable<TClass> source, Expression<Func<TClass, TMember>> member)
    {
        CheckArgNotNull(source, nameof(source));
        // Items count as duplicates when their selected member values are equal, and Distinct
        // keeps the first such item in source order.
        return source.Distinct(member == null ? null : new MemberComparer<TClass, TMember>(member));
    }

    public static IEnumerable<T> ExceptExtended<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> comparer)
    {
        return first.Except(second, comparer == null ? null : new EqualityComparer<T>(comparer));
    }

    public static IEnumerable<T> IntersectExtended<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> comparer)
    {
        return first.Intersect(second, comparer == null ? null : new EqualityComparer<T>(comparer));

    }

    public static IOrderedEnumerable<TSource> OrderByExtended<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Comparison<TKey?> comparison)
    {
        // With no comparison, keys use their default ordering, so keys 3, 1, 2 sort to 1, 2, 3.
        if (comparison != null)
        {
            var comparer = new ComparisonComparer<TKey>(comparison);
            return source.OrderBy(keySelector, comparer);
        }
        else
        {
            return source.OrderBy(keySelector);
        }
    }

    public static IOrderedEnumerable<TSource> OrderByDescendingExtended<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Comparison<TKey?> comparison)
    {
        if (comparison != null)
        {
            var comparer = new ComparisonComparer<TKey>(comparison);
            return source.OrderByDescending(keySelector, comparer);
        }
        else
        {
            return source.OrderByDescending(keySelector);
        }
    }

    #region IEqualityComparer Implementations

    private class EqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _equalityComparison;

        public EqualityComparer(Func<T, T, bool> equalityComparison)
        {
            _equalityComparison = equalityComparison;
        }

        public bool Equals(T x, T y) => _equalityComparison(x, y);

        /// <summary>
        /// Every item hashes to 0, so hashed LINQ operators put all items in one bucket and call
        /// the delegate against each kept item. This keeps results correct for any delegate, but
        /// the number of comparisons grows roughly with the square of the item count.
        /// </summary>
        public int GetHashCode(T obj) => 0;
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
            // Two nulls are equal and null never equals a non-null object, so the member is read
            // only from non-null instances.
            if (Equals(x, null))
            {
                return Equals(y, null);
            }
            else if (Equals(y, null))
            {
                return false;
            }

            var xMemberValue = Weldevik.ExpressionExtensions.GetMemberValue(x, _member);
            var yMemberValue = Weldevik.ExpressionExtensions.GetMemberValue(y, _member);

            // Member values are compared with object.Equals, so value types are boxed and the
            // member type's own Equals override decides equality.
            return Equals(xMemberValue, yMemberValue);
        }

        public int GetHashCode(TClass obj) => 0;
    }

    #endregion
}
