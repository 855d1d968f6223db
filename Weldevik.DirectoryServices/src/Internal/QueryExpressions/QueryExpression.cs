/*
 * Base for all query nodes: each has a node kind and a CLR result type, renders itself through
 * ToQueryString, and runs PerformOptimization at most once through Optimize. ToString falls back
 * to the type name when the rendering is empty.
 */
using System;

namespace Weldevik.DirectoryServices.Internal.QueryExpressions;

internal abstract class QueryExpression
{
    private readonly QueryExpressionNodeType _nodeType;
    private bool _optimized;

    protected QueryExpression(QueryExpressionNodeType nodeType)
    {
        _nodeType = nodeType;
    }

    public QueryExpressionNodeType NodeType => _nodeType;
    public abstract Type ExpressionType { get; }

    public abstract string ToQueryString();

    public void Optimize()
    {
        if (_optimized) return;
        PerformOptimization();
        _optimized = true;
    }

    protected virtual void PerformOptimization()
    {
    }

    public override string ToString()
    {
        var value = ToQueryString();
        return string.IsNullOrEmpty(value) ? base.ToString() : value;
    }
}
