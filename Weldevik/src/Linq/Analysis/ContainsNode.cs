/*
 * Represents a Contains call on a query source, keeping the searched item node and a comparer
 * node. Both go to the base argument list in that order and are also exposed as properties.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class ContainsNode : QueryableMethodNode
{
    private readonly ExpressionNode _item;
    private readonly ExpressionNode _comparer;

    public ContainsNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode item,
        ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(item, comparer))
    {
        _item = item;
        _comparer = comparer;
    }

    public ExpressionNode Item => _item;
    public ExpressionNode Comparer => _comparer;
}
