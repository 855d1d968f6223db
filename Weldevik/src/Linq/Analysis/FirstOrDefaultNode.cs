/*
 * Represents a FirstOrDefault call on a query source, keeping the predicate node, which is also
 * handed to the base as its only argument.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class FirstOrDefaultNode : QueryableMethodNode
{
    private readonly ExpressionNode _predicate;

    public FirstOrDefaultNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode predicate)
        : base(methodCallExpression, querySource, MakeList(predicate))
    {
        _predicate = predicate;
    }

    public ExpressionNode Predicate => _predicate;
}
