/*
 * A node whose query string is fixed text given at construction and emitted without escaping,
 * which lets WhereVisitor keep raw wildcards such as the * in ab*.
 */
using System;

namespace Weldevik.DirectoryServices.Internal.QueryExpressions;

internal class QueryLiteralExpression : QueryExpression
{
    private readonly Type _expressionType;
    private readonly string _literal;

    public QueryLiteralExpression(QueryExpressionNodeType nodeType, Type expressionType, string literal)
        : base(nodeType)
    {
        _expressionType = expressionType;
        _literal = literal;
    }

    public override Type ExpressionType => _expressionType;

    public override string ToQueryString()
    {
        return _literal;
    }
}
