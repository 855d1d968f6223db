/*
 * Serializable label placement, made of the shared DataLabelTarget and an optional default value
 * that the label yields when it is reached without a jump. Rebuilding resolves the target through
 * the container, so it is the same LabelTarget object that the jumps to it receive.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

[DataContract]
internal sealed class DataLabelExpression : DataExpression
{
    [DataMember(Name = "LabelTarget")]
    private DataLabelTarget _labelTarget;

    [DataMember(Name = "DefaultValue")]
    private DataExpression _defaultValue;

    public DataLabelExpression(LabelExpression labelExpression, DataLabelTarget labelTarget, DataExpression defaultValue) : base(labelExpression)
    {
        _labelTarget = labelTarget;
        _defaultValue = defaultValue;
    }
    
    internal DataLabelExpression()
    {
        
    }

    public DataLabelTarget LabelTarget => _labelTarget;

    /// <summary>
    /// Exposes the default value under the name Value.
    /// </summary>
    public DataExpression Value => _defaultValue;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        var labelTarget = _labelTarget?.GetSystemInstance<LabelTarget>(container);
        var value = _defaultValue?.GetSystemExpression(container);

        return Expression.Label(labelTarget, value);
    }
}
