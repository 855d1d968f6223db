/*
 * Holds a binary operator node in serializable form and turns it back into a live node. The
 * constructor takes operands the caller has already converted and copies the operator method and
 * lifted-to-null flag from the live node. CreateInstance converts both operands back through the
 * container and hands them to Expression.MakeBinary with the node type the base keeps.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

/// <summary>
/// Serializable binary operator node; the operator method, if any, and the lifting are kept so the
/// same overload is chosen on rebuild.
/// </summary>
[DataContract]
internal sealed class DataBinaryExpression : DataExpression
{
    [DataMember(Name = "Left")]
    private DataExpression _left;

    [DataMember(Name = "Right")]
    private DataExpression _right;

    [DataMember(Name = "Method")]
    private MethodInfo _method;

    [DataMember(Name = "IsLiftedToNull")]
    private bool _isLiftedToNull;

    public DataBinaryExpression(BinaryExpression binaryExpression, DataExpression left, DataExpression right) : base(binaryExpression)
    {
        _left = left;
        _right = right;
        _method = binaryExpression.Method;
        _isLiftedToNull = binaryExpression.IsLiftedToNull;
    }

    internal DataBinaryExpression()
    {
    }

    public DataExpression Left => _left;

    public DataExpression Right => _right;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        var left = _left.GetSystemExpression(container);
        var right = _right.GetSystemExpression(container);

        // Given a stored method, MakeBinary uses that operator; given null, it picks one itself.
        // The flag matters for lifted comparisons: int? < int? yields bool? when true and bool
        // when false.
        return Expression.MakeBinary(NodeType, left, right, _isLiftedToNull, _method);
    }
}
