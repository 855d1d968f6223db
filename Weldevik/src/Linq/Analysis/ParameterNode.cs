/*
 * Represents a lambda parameter or variable, keeping its name and by-ref flag. A parameter with a
 * null or empty name prints as @param followed by the node's Id.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class ParameterNode : ExpressionNode
{
    private readonly string _name;
    private readonly bool _isByRef;

    public ParameterNode(ParameterExpression parameterExpression)
        : base(parameterExpression)
    {
        _name = parameterExpression.Name!;
        _isByRef = parameterExpression.IsByRef;
    }

    public string Name => _name;
    public bool IsByRef => _isByRef;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text(!string.IsNullOrEmpty(_name) ? _name : "@param" + this.Id);
    }
}
