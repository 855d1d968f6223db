/*
 * Represents a break, continue, goto or return jump, with its label target and an optional value
 * node that is its only child. Format writes the keyword, then the label name if there is one,
 * then the value in parentheses.
 */
using System;
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class GotoNode:ExpressionNode
{
    private readonly GotoExpressionKind _kind;
    private readonly LabelTargetInfo? _labelTarget;
    private readonly ExpressionNode? _value;

    public GotoNode(GotoExpression gotoExpression, ExpressionNode? value)
        :base(gotoExpression)
    {
        _kind=gotoExpression.Kind;
        _labelTarget=new LabelTargetInfo(gotoExpression.Target);
        _value=value;
        AddChildren(_value);
    }

    public GotoExpressionKind Kind=>_kind;
    public LabelTargetInfo? Target=>_labelTarget;
    public ExpressionNode? Value=>_value;

    protected override void Format(ExpressionFormatInfo info)
    {
        // Any GotoExpressionKind outside the four handled values throws InvalidOperationException.
        var kindText=_kind switch
        {
            GotoExpressionKind.Break => "break",
            GotoExpressionKind.Continue => "continue",
            GotoExpressionKind.Goto => "goto",
            GotoExpressionKind.Return => "return",
            _ => throw new InvalidOperationException(),
        };

        info.Text(kindText);

        var labelText=_labelTarget?.Name;
        // A label with no name is left out here rather than printed as "@label" plus Id, so a
        // return with value x to a nameless label renders as "return (x)".
        if(!string.IsNullOrEmpty(labelText))
        {
            info.Text(" ").Text(labelText);
        }

        if(_value!=null)
        {
            info.Text(" (").Value(_value).Text(")");
        }
    }
}
