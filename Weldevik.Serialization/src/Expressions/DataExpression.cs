/*
 * Common base for serializable expression nodes; it stores each node's result Type and NodeType.
 * FromExpression runs a DataExpressionVisitor over a system tree to get the data form.
 * ToExpression rebuilds the system tree from the root with a fresh container. Children are built
 * through GetSystemExpression with that same container, so nodes sharing an Id come back as one
 * object.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

[DataContract]
internal abstract class DataExpression : DataExpressionObject
{
    [DataMember(Name = "ExpressionType")]
    private Type _expressionType;

    [DataMember(Name = "NodeType")]
    private ExpressionType _nodeType;

    protected DataExpression(Expression expression)
    {
        _expressionType = expression.Type;
        _nodeType = expression.NodeType;
    }
    
    internal DataExpression()
    {
        
    }

    public Type ExpressionType => _expressionType;

    public ExpressionType NodeType => _nodeType;

    public Expression ToExpression()
    {
        var container = new DataExpressionContainer();

        return (Expression)GetSystemInstance(container);
    }

    internal Expression GetSystemExpression(DataExpressionContainer processedInstances)
    {
        return GetSystemInstance<Expression>(processedInstances);
    }

    internal TExpression GetSystemExpression<TExpression>(DataExpressionContainer container)
        where TExpression : Expression
    {
        return GetSystemInstance<TExpression>(container);
    }

    internal static DataExpression FromExpression(Expression source)
    {
        var expressionVisitor = new DataExpressionVisitor(source);

        // The result is null when the visit leaves extra items on the visitor's stack.
        return expressionVisitor.GetDataExpression();
    }
}
