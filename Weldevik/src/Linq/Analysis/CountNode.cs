/*
 * Represents a Count call on a query source, keeping the predicate node, which is also passed to
 * the base as its only argument.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class CountNode : QueryableMethodNode
{
    private readonly ExpressionNode _predicate;

    public CountNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode predicate)
        : base(methodCallExpression, querySource, MakeList(predicate))
    {
        _predicate = predicate;
    }

    public ExpressionNode Predicate => _predicate;
}
