/*
 * Holds a block node in serializable form. The constructor copies the converted expressions and
 * variables into arrays, and CreateInstance rebuilds each one through the container and creates
 * the block with the type the base keeps.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

/// <summary>
/// Serializable block node: its variables and the expressions run in order; the block yields the
/// last one.
/// </summary>
[DataContract]
internal sealed class DataBlockExpression : DataExpression
{
    [DataMember(Name = "Expressions")]
    private DataExpression[] _expressions;

    [DataMember(Name = "Variables")]
    private DataParameterExpression[] _variables;

    public DataBlockExpression(BlockExpression blockExpression, IEnumerable<DataExpression> expressions, IEnumerable<DataParameterExpression> variables) : base(blockExpression)
    {
        _expressions = expressions.ToArray();
        _variables = variables.ToArray();
    }

    internal DataBlockExpression()
    {
    }

    public DataExpression[] Expressions => _expressions;

    public DataParameterExpression[] Variables => _variables;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        // A block without variables may come back with no array, so a missing array becomes an
        // empty one. The expression array gets no such check and must be present, and
        // Expression.Block also rejects it when it is empty.
        var variables = _variables?.Select(x => x.GetSystemExpression<ParameterExpression>(container)).ToArray() ?? [];
        var expressions = _expressions.Select(x => x.GetSystemExpression(container)).ToArray();

        return Expression.Block(ExpressionType, variables, expressions);
    }
}
