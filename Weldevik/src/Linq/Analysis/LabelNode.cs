/*
 * Represents a LabelExpression, the jump destination, with its target and an optional
 * default-value child. Formatting writes only the target followed by a colon, as in "exit:", or
 * "@label7:" for an unnamed target with Id 7.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class LabelNode:ExpressionNode
{
    private readonly LabelTargetInfo _labelTarget;
    private readonly ExpressionNode? _defaultValue;
    
    public LabelNode(LabelExpression labelExpression, ExpressionNode? defaultValue)
        :base(labelExpression)
    {
        _labelTarget=new LabelTargetInfo(labelExpression.Target);
        _defaultValue=defaultValue;
        AddChildren(_defaultValue);
    }

    public LabelTargetInfo Target=>_labelTarget;
    public ExpressionNode? DefaultValue=>_defaultValue;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Value(_labelTarget)
            .Text(":");
    }
}
