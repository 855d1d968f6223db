/*
 * Represents an ElementAt call on a query source, keeping the index node, which is also handed to
 * the base as its only argument.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class ElementAtNode : QueryableMethodNode
{
    private readonly ExpressionNode _index;

    public ElementAtNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode index)
        : base(methodCallExpression, querySource, MakeList(index))
    {
        _index = index;
    }

    public ExpressionNode Index => _index;
}
