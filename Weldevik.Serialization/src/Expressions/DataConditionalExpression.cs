/*
 * Holds a conditional node in serializable form. The three converted parts are stored as given,
 * and CreateInstance converts each one back through the container and rebuilds the node with the
 * type the base keeps.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

/// <summary>
/// Serializable conditional node (?: or if-then-else); the result type comes from the base
/// ExpressionType.
/// </summary>
[DataContract]
internal sealed class DataConditionalExpression : DataExpression
{
    [DataMember(Name = "Test")]
    private DataExpression _test;

    [DataMember(Name = "IfTrue")]
    private DataExpression _ifTrue;

    [DataMember(Name = "IfFalse")]
    private DataExpression _ifFalse;

    public DataConditionalExpression(ConditionalExpression conditionalExpression, DataExpression test, DataExpression ifTrue, DataExpression ifFalse) : base(conditionalExpression)
    {
        _test = test;
        _ifTrue = ifTrue;
        _ifFalse = ifFalse;
    }

    internal DataConditionalExpression()
    {
    }

    public DataExpression Test => _test;

    public DataExpression IfTrue => _ifTrue;

    public DataExpression IfFalse => _ifFalse;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        var test = _test.GetSystemExpression(container);
        var ifTrue = _ifTrue.GetSystemExpression(container);
        var ifFalse = _ifFalse.GetSystemExpression(container);

        // Passing the type lets a void conditional have branches of different types; otherwise
        // both branches must be assignable to that type, and the test must be bool.
        return Expression.Condition(test, ifTrue, ifFalse, ExpressionType);
    }
}
