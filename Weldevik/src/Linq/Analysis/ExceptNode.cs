/*
 * Represents an Except of two sequences: the query source is stored as Left, the collection
 * argument as Right, and a comparer node is kept. The collection and comparer form the base
 * argument list.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class ExceptNode : QueryableMethodNode
{
    private readonly ExpressionNode _left;
    private readonly ExpressionNode _right;
    private readonly ExpressionNode _comparer;

    public ExceptNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode collection,
        ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(collection, comparer))
    {
        // Left is the query source node itself.
        _left = querySource;
        _right = collection;
        _comparer = comparer;
    }

    public ExpressionNode Left => _left;
    public ExpressionNode Right => _right;
    public ExpressionNode Comparer => _comparer;
}
