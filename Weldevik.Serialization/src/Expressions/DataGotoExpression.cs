/*
 * Serializable goto, return, break or continue jump that keeps the jump Kind, the shared
 * DataLabelTarget and an optional value. Rebuilding through the shared container turns the target
 * into the same LabelTarget object that the matching label uses, which lets the jump resolve to
 * that label.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

[DataContract]
internal sealed class DataGotoExpression : DataExpression
{
    [DataMember(Name = "Kind")]
    private GotoExpressionKind _kind;

    [DataMember(Name = "LabelTarget")]
    private DataLabelTarget _labelTarget;

    [DataMember(Name = "Value")]
    private DataExpression _value;

    public DataGotoExpression(GotoExpression gotoExpression, DataLabelTarget labelTarget, DataExpression value) : base(gotoExpression)
    {
        _kind = gotoExpression.Kind;
        _labelTarget = labelTarget;
        _value = value;
    }
    
    internal DataGotoExpression()
    {
        
    }

    public GotoExpressionKind Kind => _kind;

    public DataLabelTarget LabelTarget => _labelTarget;

    public DataExpression Value => _value;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        var labelTarget = _labelTarget?.GetSystemInstance<LabelTarget>(container);
        var value = _value?.GetSystemExpression(container);

        // ExpressionType supplies the node's original result type, so a jump used as a typed value
        // rebuilds with that same type.
        return Expression.MakeGoto(_kind, labelTarget, value, ExpressionType);
    }
}
