/*
 * Represents a one-operand expression, holding the operand node as its single child, and formats
 * each supported unary node type as C#-like text. IsQuoted marks a Quote node. Node types that are
 * not supported throw NotSupportedException when formatted.
 */
using System.Linq.Expressions;
using System;

namespace Weldevik.Linq.Analysis;

internal class UnaryNode : ExpressionNode
{
    private readonly ExpressionNode _operand;

    public UnaryNode(UnaryExpression expression, ExpressionNode operand)
        : base(expression)
    {
        _operand = operand;

        AddChildren(_operand);
    }

    public ExpressionNode Operand => _operand;

    public bool IsQuoted => NodeType == ExpressionType.Quote;

    protected override void Format(ExpressionFormatInfo info)
    {
        switch (NodeType)
        {
            case ExpressionType.UnaryPlus:
                info.Text("+").Value(_operand);
                break;

            case ExpressionType.Negate:
                info.Text("-").Value(_operand);
                break;

            case ExpressionType.NegateChecked:
                info.Text("checked(-").Value(_operand).Text(")");
                break;

            case ExpressionType.Not:
                // Not is logical for a bool result and bitwise otherwise, so a bool prints with !
                // and an integer prints with ~, the same as OnesComplement.
                if (Type == typeof(bool))
                {
                    info.Text("!").Value(_operand);
                }
                else
                {
                    info.Text("~").Value(_operand);
                }

                break;

            case ExpressionType.OnesComplement:
                info.Text("~").Value(_operand);
                break;

            // Increment and Decrement give the value plus or minus one without assigning it, so
            // they print as arithmetic rather than as ++ or --.
            case ExpressionType.Increment:
                info.Value(_operand).Text("+1");
                break;

            case ExpressionType.Decrement:
                info.Value(_operand).Text("-1");
                break;

            // The assigning forms keep their prefix or postfix placement, which shows whether the
            // new or the old value is the result.
            case ExpressionType.PreIncrementAssign:
                info.Text("++").Value(_operand);
                break;

            case ExpressionType.PreDecrementAssign:
                info.Text("--").Value(_operand);
                break;

            case ExpressionType.PostIncrementAssign:
                info.Value(_operand).Text("++");
                break;

            case ExpressionType.PostDecrementAssign:
                info.Value(_operand).Text("--");
                break;

            case ExpressionType.IsTrue:
                info.Value(_operand).Text(" is true");
                break;

            case ExpressionType.IsFalse:
                info.Value(_operand).Text(" is false");
                break;

            case ExpressionType.Unbox:
                info.Text("unbox(").Value(_operand).Text(")");
                break;

            // A quote adds no text of its own; the quoted operand prints as it is.
            case ExpressionType.Quote:
                info.Value(_operand);
                break;

            case ExpressionType.Throw:
                info.Text("throw(").Value(_operand).Text(")");
                break;

            // The array length prints as a .length suffix on the array operand.
            case ExpressionType.ArrayLength:
                info.Value(_operand).Text(".length");
                break;

            // A conversion uses the node's own Type, the target type, as the cast, so converting x
            // prints as (Type)x.
            case ExpressionType.Convert:
                info.Text("(").Value(Type).Text(")").Value(_operand);
                break;

            case ExpressionType.ConvertChecked:
                info.Text("checked((").Value(Type).Text(")").Value(_operand).Text(")");
                break;

            // TypeAs prints the target type after the operand, the way the C# as operator reads.
            case ExpressionType.TypeAs:
                info.Value(_operand).Text(" as ").Value(Type);
                break;

            default:
                throw new NotSupportedException();
        }
    }
}
