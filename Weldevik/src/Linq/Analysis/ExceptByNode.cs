/*
 * Represents an ExceptBy call: the query source becomes Left, the collection argument becomes
 * Right, and a key selector and a comparer node are kept alongside. The collection, key selector
 * and comparer go to the base in that order.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class ExceptByNode : QueryableMethodNode
{
    private readonly ExpressionNode _left;
    private readonly ExpressionNode _right;
    private readonly ExpressionNode _keySelector;
    private readonly ExpressionNode _comparer;

    public ExceptByNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode collection,
        ExpressionNode keySelector,
        ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(collection, keySelector, comparer))
    {
        // Left is the query source node itself, not one of the listed arguments.
        _left = querySource;
        _right = collection;
        _keySelector = keySelector;
        _comparer = comparer;
    }

    public ExpressionNode Left => _left;
    public ExpressionNode Right => _right;
    public ExpressionNode KeySelector => _keySelector;
    public ExpressionNode Comparer => _comparer;
}
