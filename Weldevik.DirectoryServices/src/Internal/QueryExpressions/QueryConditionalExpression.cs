/*
 * An AND or OR group of boolean query nodes, rendered in prefix form such as &(a=1)(b=2). Add
 * accepts only non-null boolean children, so a group can safely take mixed input. Optimizing it
 * first optimizes each child and then drops any child whose rendered string repeats an earlier
 * one, keeping the first and its position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Weldevik.DirectoryServices.Internal.QueryExpressions;

internal class QueryConditionalExpression : QueryExpression
{
    /// <summary>
    /// Children in insertion order; only non-null nodes whose ExpressionType is bool are stored.
    /// </summary>
    private readonly List<QueryExpression> _expressions = new();

    public QueryConditionalExpression(QueryExpressionNodeType nodeType, params QueryExpression[] expressions)
        : base(nodeType)
    {
        Add(expressions);
    }

    public QueryConditionalExpression(QueryExpressionNodeType nodeType, IEnumerable<QueryExpression> expressions)
        : base(nodeType)
    {
        Add(expressions);
    }

    /// <summary>
    /// Always bool, so one group can be added as a child of another.
    /// </summary>
    public override Type ExpressionType => typeof(bool);

    public void Add(params QueryExpression[] values)
    {
        Add((IEnumerable<QueryExpression>)values);
    }

    public void Add(IEnumerable<QueryExpression> values)
    {
        if (values == null) return;
        foreach (var value in values)
        {
            // Nulls and non-boolean nodes, such as an int constant, are skipped without an error.
            if (value == null || value.ExpressionType != typeof(bool)) continue;
            _expressions.Add(value);
        }
    }

    /// <summary>
    /// With zero children the result is empty, and with one child only that child's string is
    /// returned. Each child is wrapped in its own parentheses, for example &amp;(a=1)(b=2); the
    /// caller adds the outer ones.
    /// </summary>
    public override string ToQueryString()
    {
        if (_expressions.Count == 0) return string.Empty;
        if (_expressions.Count == 1) return _expressions[0].ToQueryString();

        var queryString = new StringBuilder();
        var nodeType = NodeType;

        // Any other node kind gets no operator prefix, and the children are simply concatenated.
        switch (nodeType)
        {
            case QueryExpressionNodeType.ConditionalAnd:
                queryString.Append('&');
                break;
            case QueryExpressionNodeType.ConditionalOr:
                queryString.Append('|');
                break;
        }

        foreach (var expression in _expressions)
        {
            queryString.Append($"({expression.ToQueryString()})");
        }

        return queryString.ToString();
    }

    protected override void PerformOptimization()
    {
        // Children are optimized first so the comparison below uses their final rendered strings.
        foreach (var expression in _expressions)
            expression.Optimize();

        // Zero or one child leaves nothing to compare.
        if (_expressions.Count <= 1) return;
        var optimized = new List<QueryExpression>();
        var queryStrings = new HashSet<string>();
        foreach (var expression in _expressions)
        {
            var queryString = expression.ToQueryString();
            // For example (a=1)(b=2)(a=1) keeps (a=1)(b=2); duplicates are detected by exact
            // string match, so (b=2)(a=1) and (a=1)(b=2) inside nested groups stay distinct.
            if (queryStrings.Contains(queryString)) continue;
            queryStrings.Add(queryString);
            optimized.Add(expression);
        }

        // The kept list replaces the children.
        _expressions.SetAll(optimized);
    }
}
