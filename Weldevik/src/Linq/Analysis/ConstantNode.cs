/*
 * Wraps a ConstantExpression, keeping its value (possibly null) and writing it through info.Value.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class ConstantNode:ExpressionNode
{
    private readonly object? _value;

    public ConstantNode(ConstantExpression expression)
        :base(expression)
    {
        _value=expression.Value;
    }
    
    public object? Value=>_value;

    protected override void Format(ExpressionFormatInfo info)
    {
        // When the base reports a compiler-generated type, nothing at all is written for the
        // constant.
        if(IsCompilerGeneratedType)
        {
            return;
        }

        info.Value(_value);
    }
}
