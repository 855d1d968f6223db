/*
 * Wraps an extension (custom) expression, keeping the original Expression because its shape is
 * unknown. It registers no children and prints only "<Extension:" plus the node's type plus ">".
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class ExtensionNode:ExpressionNode
{
    private readonly Expression _customExpression;
    
    public ExtensionNode(Expression expression)
        :base(expression)
    {
        _customExpression=expression;
    }

    public Expression CustomExpression=>_customExpression;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text("<Extension:").Value(_customExpression.Type).Text(">");
    }
}
