/*
 * Represents an Average call on a query source, keeping the selector node, which is also handed to
 * the base as its sole argument.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class AverageNode : QueryableMethodNode
{
    private readonly ExpressionNode _selector;

    public AverageNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode selector)
        : base(methodCallExpression, querySource, MakeList(selector))
    {
        _selector = selector;
    }

    public ExpressionNode Selector => _selector;
}
