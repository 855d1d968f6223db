/*
 * Represents an Append call on a query source, keeping the appended item node, which also goes to
 * the base as its single argument.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class AppendNode : QueryableMethodNode
{
    private readonly ExpressionNode _item;

    public AppendNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode item)
        : base(methodCallExpression, querySource, MakeList(item))
    {
        _item = item;
    }

    public ExpressionNode Item => _item;
}
