/*
 * Represents a DistinctBy call on a query source, keeping a key selector node and a comparer node.
 * They are passed to the base in key selector, comparer order and are also exposed directly.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class DistinctByNode : QueryableMethodNode
{
    private readonly ExpressionNode _keySelector;
    private readonly ExpressionNode _comparer;

    public DistinctByNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode keySelector,
        ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(keySelector, comparer))
    {
        _keySelector = keySelector;
        _comparer = comparer;
    }

    public ExpressionNode KeySelector => _keySelector;
    public ExpressionNode Comparer => _comparer;
}
