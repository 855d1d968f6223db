/*
 * Represents a type test on an operand, holding the tested type and the operand node, which is
 * registered as a child. TypeIs prints as operand is Type, TypeEqual as operand equals Type, and
 * any other node type throws NotSupportedException when formatted.
 */
using System.Linq.Expressions;
using System;

namespace Weldevik.Linq.Analysis;

internal class TypeBinaryNode : ExpressionNode
{
    private readonly ExpressionNode _operand;
    private readonly Type _typeOperand;

    public TypeBinaryNode(
        TypeBinaryExpression typeBinaryExpression,
        ExpressionNode operand)
        : base(typeBinaryExpression)
    {
        _operand = operand;
        _typeOperand = typeBinaryExpression.TypeOperand;
        AddChildren(_operand);
    }

    public ExpressionNode Operand => _operand;
    public Type TypeOperand => _typeOperand;

    protected override void Format(ExpressionFormatInfo info)
    {
        switch (NodeType)
        {
            case ExpressionType.TypeIs:
                info.Value(_operand).Text(" is ").Value(_typeOperand);
                break;

            // TypeEqual is an exact type match rather than an is-compatible test, so it gets a
            // separate word.
            case ExpressionType.TypeEqual:
                info.Value(_operand).Text(" equals ").Value(_typeOperand);
                break;

            default:
                throw new NotSupportedException();
        }
    }
}
