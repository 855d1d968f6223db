/*
 * Represents an All call on a query source; the predicate node goes into the base argument list
 * and is also exposed as Predicate.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class AllNode : QueryableMethodNode
{
    private readonly ExpressionNode _predicate;

    public AllNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode predicate)
        : base(methodCallExpression, querySource, MakeList(predicate))
    {
        _predicate = predicate;
    }

    public ExpressionNode Predicate => _predicate;
}
