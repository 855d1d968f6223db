/*
 * Holds a flat list of boolean child expressions joined by AND or OR, and renders them as an
 * LDAP-style prefix filter. Children enter only through Add. Optimization first optimizes each
 * child, then removes any child whose rendered filter text repeats an earlier one.
 */
namespace Weldevik.DirectoryServices.Internal.QueryExpressionsOld;

using System;
using System.Collections.Generic;
using System.Text;

internal class ObsoleteQueryConditionalExpression : ObsoleteQueryExpression
{
	private readonly List<ObsoleteQueryExpression> _expressions = new List<ObsoleteQueryExpression>();

	public ObsoleteQueryConditionalExpression(ObsoleteQueryExpressionNodeType nodeType, IEnumerable<ObsoleteQueryExpression> expressions) : base(nodeType)
	{
		Add(expressions);
	}

	public ObsoleteQueryConditionalExpression(ObsoleteQueryExpressionNodeType nodeType, params ObsoleteQueryExpression[] expressions) : base(nodeType)
	{
		Add(expressions);
	}

	public override Type ExpressionType
	{
		get { return typeof(bool); }
	}

	public void Add(params ObsoleteQueryExpression[] values)
	{
		Add((IEnumerable<ObsoleteQueryExpression>)values);
	}

	public void Add(IEnumerable<ObsoleteQueryExpression> values)
	{
		if (values == null)
		{
			return;
		}

		foreach (ObsoleteQueryExpression value in values)
		{
			// Nulls and non-boolean children, such as a bare constant or member node, are skipped
			// without error.
			if (value != null && value.ExpressionType == typeof(bool))
			{
				_expressions.Add(value);
			}
		}
	}

	public override string ToQueryString()
	{
		// An empty list renders as an empty string, which a parent's WrapTerm passes through
		// unwrapped.
		if (_expressions.Count == 0)
		{
			return String.Empty;
		}

		// A single child needs no operator and is rendered alone, wrapped if needed, e.g. "a=1"
		// becomes "(a=1)".
		if (_expressions.Count == 1)
		{
			return WrapTerm(_expressions[0].ToQueryString());
		}

		var queryBuilder = new StringBuilder("(");

		// Any other node type adds no operator character, leaving only the concatenated children
		// inside one pair of parentheses.
		switch (NodeType)
		{
			case ObsoleteQueryExpressionNodeType.ConditionalAnd:
				queryBuilder.Append('&');
				break;
			case ObsoleteQueryExpressionNodeType.ConditionalOr:
				queryBuilder.Append('|');
				break;
		}

		foreach (ObsoleteQueryExpression expression in _expressions)
		{
			// Each child is wrapped in its own parentheses unless it already has them, e.g. two terms
			// give "(&(a=1)(b=2))".
			queryBuilder.Append(WrapTerm(expression.ToQueryString()));
		}

		queryBuilder.Append(')');

		return queryBuilder.ToString();
	}

	private static string WrapTerm(string term)
	{
		// Only the first character is checked, so any text already starting with '(' is kept
		// unchanged.
		if (String.IsNullOrEmpty(term) || term.StartsWith("(", StringComparison.Ordinal))
		{
			return term;
		}

		return "(" + term + ")";
	}

	protected override void PerformOptimization()
	{
		foreach (ObsoleteQueryExpression expr in _expressions)
		{
			expr.Optimize();
		}

		// Duplicates are found by the rendered text of the already optimized children, and the
		// first occurrence wins. For example, children rendering "(a=1)", "(a=1)" and "(b=2)" are
		// collected as the first and third, in their original order.
		if (_expressions.Count > 1)
		{
			var uniqueExpressions = new List<ObsoleteQueryExpression>();
			var queryStrings = new HashSet<string>();

			foreach (ObsoleteQueryExpression expr in _expressions)
			{
				string queryString = expr.ToQueryString();
				if (!queryStrings.Contains(queryString))
				{
					queryStrings.Add(queryString);
					uniqueExpressions.Add(expr);
				}
			}

			_expressions.SetAll(uniqueExpressions);
		}
	}
}
