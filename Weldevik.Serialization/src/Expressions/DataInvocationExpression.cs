/*
 * Serializable invocation of a delegate- or lambda-typed expression with arguments. Rebuilding
 * converts the target, then each argument, through the shared container and calls
 * Expression.Invoke.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

[DataContract]
internal sealed class DataInvocationExpression : DataExpression
{
    [DataMember(Name = "Expression")]
    private DataExpression _expression;

    [DataMember(Name = "Arguments")]
    private DataExpression[] _arguments;

    public DataInvocationExpression(InvocationExpression invocationExpression, DataExpression expression, IEnumerable<DataExpression> arguments) : base(invocationExpression)
    {
        _expression = expression;
        _arguments = arguments.ToArray();
    }
    
    internal DataInvocationExpression()
    {
        
    }

    public DataExpression Expression => _expression;

    public DataExpression[] Arguments => _arguments;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        var expression = _expression?.GetSystemExpression(container);
        var arguments = _arguments?.Select(x => x.GetSystemExpression(container)).ToArray();

        // The type name is fully qualified because this class's Expression property hides the
        // Expression type inside its members.
        return System.Linq.Expressions.Expression.Invoke(expression, arguments);
    }
}
