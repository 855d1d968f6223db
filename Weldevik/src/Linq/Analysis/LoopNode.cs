/*
 * Represents a LoopExpression with an optional body child and optional break and continue labels.
 * It renders only as "Loop(body)", leaving the labels out.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class LoopNode:ExpressionNode
{
    private readonly ExpressionNode? _body;
    private readonly LabelTargetInfo? _breakLabel;
    private readonly LabelTargetInfo? _continueLabel;

    public LoopNode(LoopExpression loopExpression, ExpressionNode? body)
        :base(loopExpression)
    {
        _body=body;
        // Each label is wrapped in a LabelTargetInfo only when the loop defines it; otherwise the
        // property stays null.
        _breakLabel=loopExpression.BreakLabel!=null ?new LabelTargetInfo(loopExpression.BreakLabel):null;
        _continueLabel=loopExpression.ContinueLabel!=null ?new LabelTargetInfo(loopExpression.ContinueLabel):null;
        
        AddChildren(_body);
    }

    public ExpressionNode? Body=>_body;
    public LabelTargetInfo? BreakLabel=>_breakLabel;
    public LabelTargetInfo? ContinueLabel=>_continueLabel;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text("Loop(").Value(_body).Text(")");
    }
}
