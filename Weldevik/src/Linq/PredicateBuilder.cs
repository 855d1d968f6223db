/*
 * Builds one Expression<Func<T, bool>> by folding in conditions with AndAlso or OrElse, one call
 * at a time. Each call combines the current predicate with the new condition, so
 * a.AndAlso(b).OrElse(c) yields (a && b) || c. Combining rewrites the new lambda's parameter into
 * the existing lambda's parameter, which produces a single lambda body rather than an invocation
 * of a second lambda. Matches compiles the accumulated predicate to test one object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using static Weldevik.Diagnostics.Checks;

namespace Weldevik.Linq;

/// <summary>
/// PredicateBuilder class is a very useful class to build query based on conditions.
/// It provides an easy way to use conditions for your expression.
/// </summary>
public class PredicateBuilder<T>
{
    private Expression<Func<T, bool>> _predicate;

    public PredicateBuilder()
    {
    }

    public PredicateBuilder(Expression<Func<T, bool>> predicate)
    {
        _predicate = predicate;
    }
    public Expression<Func<T, bool>> Predicate
    {
        get { return _predicate; }
    }

    public PredicateBuilder<T> AndAlso(Expression<Func<T, bool>> expression)
    {
        // The first condition is stored as given, and passing a null condition while the builder
        // is empty leaves it empty.
        _predicate = _predicate == null ? expression : Combine(_predicate, expression, Expression.AndAlso);
        return this;
    }

    public PredicateBuilder<T> OrElse(Expression<Func<T, bool>> expression)
    {
        _predicate = _predicate == null ? expression : Combine(_predicate, expression, Expression.OrElse);
        return this;
    }

    public bool Matches(T entity)
    {
        CheckArgNotNull(entity, nameof(entity));
        // An empty builder matches every entity, and the expression is compiled again on each
        // call.
        return _predicate == null || _predicate.Compile().Invoke(entity);
    }

    public override string ToString() => _predicate?.ToString() ?? base.ToString();

    #region Support methods
    private static Expression<TClass> Combine<TClass>(Expression<TClass> first, Expression<TClass> second, Func<Expression, Expression, Expression> func)
    {
        // Parameters are paired by position, mapping each of second's parameters to first's, so x
        // => x.A and y => y.B combine as x => x.A op x.B.
        Expression second2 = ParameterRebinder.ReplaceParameters(
                first.Parameters
                    .Select((f, i) => new { F = f, S = second.Parameters[i] })
                    .ToDictionary(p => p.S, p => p.F),
                second.Body);

        return Expression.Lambda<TClass>(func(first.Body, second2), first.Parameters);
    }

    private class ParameterRebinder : ExpressionVisitor
    {
        private ParameterRebinder(Dictionary<ParameterExpression, ParameterExpression> map)
        {
            _map = map ?? new Dictionary<ParameterExpression, ParameterExpression>();
        }

        private readonly Dictionary<ParameterExpression, ParameterExpression> _map;

        public static Expression ReplaceParameters(Dictionary<ParameterExpression, ParameterExpression> map, Expression expression)
        {
            return new ParameterRebinder(map).Visit(expression);
        }

        protected override Expression VisitParameter(ParameterExpression parameterExpression)
        {
            // Parameters without a mapping are kept unchanged.
            if (_map.TryGetValue(parameterExpression, out var newValue))
                parameterExpression = newValue;
            return base.VisitParameter(parameterExpression);
        }
    }
    #endregion
}
