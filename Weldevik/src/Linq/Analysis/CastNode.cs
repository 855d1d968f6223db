/*
 * Represents a Cast call; it passes no argument list to the base and exposes the query source
 * itself as Collection.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class CastNode : QueryableMethodNode
{
    private readonly ExpressionNode _collection;

    public CastNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource)
        : base(methodCallExpression, querySource, null)
    {
        _collection = querySource;
    }

    public ExpressionNode Collection => _collection;
}
