/*
 * Represents a Distinct call on a query source, keeping a comparer node that is also passed to the
 * base as its sole argument.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class DistinctNode : QueryableMethodNode
{
    private readonly ExpressionNode _comparer;

    public DistinctNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(comparer))
    {
        _comparer = comparer;
    }

    public ExpressionNode Comparer => _comparer;
}
