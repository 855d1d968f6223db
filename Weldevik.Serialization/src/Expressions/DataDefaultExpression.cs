using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

/// <summary>
/// Serializable default-value node; all it needs is the type from the base ExpressionType.
/// </summary>
[DataContract]
internal sealed class DataDefaultExpression : DataExpression
{
    public DataDefaultExpression(DefaultExpression defaultExpression) : base(defaultExpression)
    {
    }

    internal DataDefaultExpression()
    {
    }

    protected override object CreateInstance(DataExpressionContainer container)
    {
        return Expression.Default(ExpressionType);
    }
}
