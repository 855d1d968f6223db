/*
 * Represents a DefaultIfEmpty call on a query source, keeping the default value node, which is
 * also passed to the base class as its single argument.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class DefaultIfEmptyNode : QueryableMethodNode
{
    private readonly ExpressionNode _defaultValue;

    public DefaultIfEmptyNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        ExpressionNode defaultValue)
        : base(methodCallExpression, querySource, MakeList(defaultValue))
    {
        _defaultValue = defaultValue;
    }

    public ExpressionNode DefaultValue => _defaultValue;
}
