/*
 * Static helpers that build each query node kind with its matching QueryExpressionNodeType, so
 * callers never choose the kind except for MatchingRule, where the caller passes it in. The
 * comparison helpers all return QueryLogicalExpression, and the groups return
 * QueryConditionalExpression.
 */
using System;
using System.Linq.Expressions;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.QueryExpressions;

internal static class QueryExpressionFactory
{
    /// <summary>
    /// Null or non-boolean arguments are dropped by the group's Add, so an AND over them keeps only
    /// the valid conditions.
    /// </summary>
    public static QueryConditionalExpression ConditionalAnd(params QueryExpression[] expressions)
    {
        return new QueryConditionalExpression(QueryExpressionNodeType.ConditionalAnd, expressions);
    }

    public static QueryConditionalExpression ConditionalOr(params QueryExpression[] expressions)
    {
        return new QueryConditionalExpression(QueryExpressionNodeType.ConditionalOr, expressions);
    }

    public static QueryLogicalExpression Equal(QueryExpression left, QueryExpression right)
    {
        return new QueryLogicalExpression(QueryExpressionNodeType.Equal, left, right);
    }

    public static QueryLogicalExpression NotEqual(QueryExpression left, QueryExpression right)
    {
        return new QueryLogicalExpression(QueryExpressionNodeType.NotEqual, left, right);
    }

    public static QueryLogicalExpression GreaterThan(QueryExpression left, QueryExpression right)
    {
        return new QueryLogicalExpression(QueryExpressionNodeType.GreaterThan, left, right);
    }

    public static QueryLogicalExpression GreaterThanOrEqual(QueryExpression left, QueryExpression right)
    {
        return new QueryLogicalExpression(QueryExpressionNodeType.GreaterThanOrEqual, left, right);
    }

    public static QueryLogicalExpression LessThan(QueryExpression left, QueryExpression right)
    {
        return new QueryLogicalExpression(QueryExpressionNodeType.LessThan, left, right);
    }

    public static QueryLogicalExpression LessThanOrEqual(QueryExpression left, QueryExpression right)
    {
        return new QueryLogicalExpression(QueryExpressionNodeType.LessThanOrEqual, left, right);
    }

    public static QueryUnaryExpression Not(QueryExpression operand)
    {
        return new QueryUnaryExpression(QueryExpressionNodeType.Not, operand);
    }

    /// <summary>
    /// Infers the type from the runtime value, for example Constant(true) gets bool; a null value
    /// gets object.
    /// </summary>
    public static QueryConstantExpression Constant(object value)
    {
        return Constant(value != null ? value.GetType() : typeof(object), value);
    }

    /// <summary>
    /// Use this overload when the declared type matters, such as a null that must keep its static
    /// type.
    /// </summary>
    public static QueryConstantExpression Constant(Type expressionType, object value)
    {
        return new QueryConstantExpression(QueryExpressionNodeType.Constant, expressionType, value);
    }

    /// <summary>
    /// The literal text is emitted as is, without escaping; WhereVisitor uses this for wildcard
    /// patterns built from an already escaped constant.
    /// </summary>
    public static QueryLiteralExpression Literal(Type expressionType, string literal)
    {
        return new QueryLiteralExpression(QueryExpressionNodeType.Literal, expressionType, literal);
    }

    public static QueryMetaDataMemberExpression MetaMember(DirectoryMetaMember metaMember)
    {
        return new QueryMetaDataMemberExpression(QueryExpressionNodeType.MetaMember, metaMember);
    }

    /// <summary>
    /// WhereVisitor passes MatchingRuleAnd or MatchingRuleOr with the member node on the left and
    /// the constant on the right.
    /// </summary>
    public static QueryMatchingRuleExpression MatchingRule(QueryExpressionNodeType nodeType, QueryExpression left,
                                                           QueryExpression right)
    {
        return new QueryMatchingRuleExpression(nodeType, left, right);
    }
}
