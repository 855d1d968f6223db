/*
 * Represents a Concat of two sequences: Left is the query source itself, Right is the collection
 * argument, and a comparer node is kept as well. The collection and then the comparer form the
 * base argument list.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class ConcatNode : QueryableMethodNode
{
    private readonly ExpressionNode _left;
    private readonly ExpressionNode _right;
    private readonly ExpressionNode _comparer;

    public ConcatNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode collection,
        ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(collection, comparer))
    {
        _left = querySource;
        _right = collection;
        _comparer = comparer;
    }

    public ExpressionNode Left => _left;
    public ExpressionNode Right => _right;
    public ExpressionNode Comparer => _comparer;
}
