/*
 * Root of the query-expression tree: every node has a fixed node type, a result type and a
 * filter-text rendering. Optimize runs the overridable PerformOptimization until it first
 * completes, and never again after that.
 */
namespace Weldevik.DirectoryServices.Internal.QueryExpressionsOld;

using System;

internal abstract class ObsoleteQueryExpression
{
	private readonly ObsoleteQueryExpressionNodeType _nodeType;
	private bool _optimized;

	protected ObsoleteQueryExpression(ObsoleteQueryExpressionNodeType nodeType)
	{
		_nodeType = nodeType;
	}

	public ObsoleteQueryExpressionNodeType NodeType
	{
		get { return _nodeType; }
	}

	public void Optimize()
	{
		if (!_optimized)
		{
			PerformOptimization();
			_optimized = true;
		}
	}

	public abstract Type ExpressionType { get; }

	public abstract string ToQueryString();

	protected virtual void PerformOptimization()
	{
	}

	public override string ToString()
	{
		string queryString = ToQueryString();
		// An empty rendering falls back to the default type name, so ToString never returns an
		// empty string.
		return String.IsNullOrEmpty(queryString) ? base.ToString() : queryString;
	}
}
