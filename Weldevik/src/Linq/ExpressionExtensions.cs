using System;
using System.Linq.Expressions;

namespace Weldevik.Linq;

public static class ExpressionExtensions
{
    /// <summary>
    /// Creates a conditional AndAlso expression of <paramref name="left"/> 
    /// and the <paramref name="right"/>.
    /// </summary>
    public static Expression<Func<T, bool>> AndAlso<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
    {
        // A null left side yields right unchanged, so a chain can start from null.
        if (left == null)
        {
            return right;
        }

        // Calls right with left's parameters in place of inlining its body; the resulting Invoke
        // node may not be translatable by every query provider.
        var invoke = Expression.Invoke(right, left.Parameters);
        // AndAlso short-circuits, so right is evaluated only when left is true.
        return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(left.Body, invoke), left.Parameters);
    }

    /// <summary>
    /// Creates a conditional OrElse expression of <paramref name="left"/> 
    /// and the <paramref name="right"/>.
    /// </summary>
    public static Expression<Func<T, bool>> OrElse<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
    {
        if (left == null)
        {
            return right;
        }

        var invoke = Expression.Invoke(right, left.Parameters);
        // OrElse short-circuits, so right is evaluated only when left is false.
        return Expression.Lambda<Func<T, bool>>(Expression.OrElse(left.Body, invoke), left.Parameters);
    }
}
