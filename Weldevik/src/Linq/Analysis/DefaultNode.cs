/*
 * Represents a DefaultExpression, which has no operands, rendered as "default(" plus the node's
 * Type plus ")".
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class DefaultNode: ExpressionNode
{
    public DefaultNode(DefaultExpression defaultExpression)
        : base(defaultExpression)
    {
    }

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text("default(")
            .Value(Type)
            .Text(")");
    }
}
