/*
 * Represents a Chunk call on a query source, keeping the chunk size node, which is also handed to
 * the base as its only argument.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class ChunkNode : QueryableMethodNode
{
    private readonly ExpressionNode _size;

    public ChunkNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode size)
        : base(methodCallExpression, querySource, MakeList(size))
    {
        _size = size;
    }

    public ExpressionNode Size => _size;
}
