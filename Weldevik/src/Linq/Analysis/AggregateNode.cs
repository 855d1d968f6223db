/*
 * Wraps an Aggregate query call. It keeps the accumulator function, seed and result selector as
 * analyzed nodes beside the query source.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class AggregateNode : QueryableMethodNode
{
    private readonly ExpressionNode _func;
    private readonly ExpressionNode _seed;
    private readonly ExpressionNode _selector;

    public AggregateNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode func,
        ExpressionNode seed,
        ExpressionNode selector)
        : base(methodCallExpression, querySource, MakeList(seed, func, selector))
    {
        _func = func;
        _seed = seed;
        _selector = selector;
    }

    public ExpressionNode Func => _func;
    public ExpressionNode Seed => _seed;
    public ExpressionNode Selector => _selector;
}
