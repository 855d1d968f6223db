/*
 * Holds a constant node in serializable form, with its value wrapped together with the node's
 * type, and rebuilds it as a constant of that same type.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Expressions;

/// <summary>
/// Serializable constant node; the value travels in binary form inside a SerializableObject.
/// </summary>
[DataContract]
internal sealed class DataConstantExpression : DataExpression
{
    [DataMember(Name = "Value")]
    private SerializableObject _value;

    public DataConstantExpression(ConstantExpression constantExpression) : base(constantExpression)
    {
        _value = new SerializableObject(constantExpression.Type, constantExpression.Value);
    }

    internal DataConstantExpression()
    {
    }

    public object Value => _value?.Value;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        // The stored type, not the value's runtime type, sets the node type, so a null string
        // constant stays a string.
        return Expression.Constant(Value, ExpressionType);
    }
}
