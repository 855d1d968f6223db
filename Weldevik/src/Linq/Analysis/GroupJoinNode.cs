/*
 * Represents a GroupJoin call, storing as analyzed nodes the outer sequence (the query source),
 * the inner sequence, both key selectors, the result selector and a comparer. The five nodes other
 * than the source go to the base argument list in inner, outer key, inner key, result selector,
 * comparer order, and each is also exposed by its own property.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class GroupJoinNode : QueryableMethodNode
{
    private readonly ExpressionNode _outer;
    private readonly ExpressionNode _inner;
    private readonly ExpressionNode _outerKeySelector;
    private readonly ExpressionNode _innerKeySelector;
    private readonly ExpressionNode _resultSelector;
    private readonly ExpressionNode _comparer;

    public GroupJoinNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode inner,
        ExpressionNode outerKeySelector,
        ExpressionNode innerKeySelector,
        ExpressionNode resultSelector,
        ExpressionNode comparer)
        : base(methodCallExpression, querySource,
            MakeList(inner, outerKeySelector, innerKeySelector, resultSelector, comparer))
    {
        // Outer is the query source itself, not one of the nodes passed in the argument list.
        _outer = querySource;
        _inner = inner;
        _outerKeySelector = outerKeySelector;
        _innerKeySelector = innerKeySelector;
        _resultSelector = resultSelector;
        _comparer = comparer;
    }

    public ExpressionNode Outer => _outer;
    public ExpressionNode Inner => _inner;
    public ExpressionNode OuterKeySelector => _outerKeySelector;
    public ExpressionNode InnerKeySelector => _innerKeySelector;
    public ExpressionNode ResultSelector => _resultSelector;
    public ExpressionNode Comparer => _comparer;
}
