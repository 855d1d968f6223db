/*
 * Renders a binary expression node as source-like text through the ExpressionFormatInfo builder.
 * The constructor keeps the left and right operand nodes and registers them as children. Format
 * chooses between the a[i] form for array indexing and an infix form built from GetOperatorText,
 * IsAssignmentOperator and IsCheckedOperator. Operands are written through info.Value, and
 * parentheses are added only around BinaryNode operands of non-assignment operators.
 */
using System;
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

/// <summary>
/// Formats binary operators as infix text, array indexing as a[i], and checked arithmetic wrapped
/// in checked(...).
/// </summary>
internal class BinaryNode:ExpressionNode
{
    /// <summary>
    /// Operand nodes, the same instances passed to AddChildren in the constructor.
    /// </summary>
    private readonly ExpressionNode _left;
    private readonly ExpressionNode _right;

    public BinaryNode(BinaryExpression binaryExpression, ExpressionNode left, ExpressionNode right)
        :base(binaryExpression)
    {
        _left=left;
        _right=right;
        // Registers left then right as child nodes with the base class; the Left and Right
        // properties expose the same instances.
        AddChildren(_left, _right);
    }
    
    public ExpressionNode Left=>_left;
    public ExpressionNode Right=>_right;

    protected override void Format(ExpressionFormatInfo info)
    {
        // ArrayIndex never reaches GetOperatorText, so it cannot throw, and its operands are
        // written without added parentheses even when they are binary nodes.
        if(NodeType==ExpressionType.ArrayIndex)
        {
            info
                .Value(_left)
                .Text("[")
                .Value(_right)
                .Text("]");
        }
        else
        {
            // The operator text is resolved before anything is written, so an unsupported kind
            // throws before any partial text reaches info.
            var op=GetOperatorText();
            var isAssignmentOperator=IsAssignmentOperator();
            var isCheckedOperator=IsCheckedOperator();
            // Nested binary operands are parenthesised to avoid precedence ambiguity, e.g. (a + b)
            // * c. Assignment forms skip this, since their operands print without
            // added grouping.
            bool RequiresParentheses(ExpressionNode node)=>isAssignmentOperator
                ?false
                :node is BinaryNode;
            void FormatNode(ExpressionNode node)
            {
                // For example, Multiply with a left operand of Add prints "(a + b) * c", while
                // Assign with a right operand of Add prints "x = b + c".
                var requiresParentheses=RequiresParentheses(node);

                if(requiresParentheses)
                {
                    info.Text("(");
                }

                info.Value(node);

                if(requiresParentheses)
                {
                    info.Text(")");
                }
            }

            // For example, AddChecked with operands x and y prints "checked(x + y)"; nested
            // checked operands get their own wrapper inside the parentheses.
            if(isCheckedOperator) // add checked() function around operation to show it is a checked operation
            {
                info.Text("checked(");
            }

            // Operators not listed in GetOperatorText throw NotSupportedException here, so any new
            // binary kind must be added there.
            FormatNode(_left);
            info.Text(" ");
            // Single spaces always surround the operator, so the output has the form "left op
            // right".
            info.Text(op); // write operation
            info.Text(" ");
            FormatNode(_right);

            if(isCheckedOperator)
            {
                info.Text(")");
            }
        }
    }

    /// <summary>
    /// Checked variants map to the same symbol as the unchecked ones; the checked(...) wrapper is
    /// what tells them apart in output.
    /// </summary>
    private string GetOperatorText()
    {
        // Power renders as ** and PowerAssign as **=, and Coalesce renders as ??.
        return NodeType switch
        {
            ExpressionType.Equal => "==",
            ExpressionType.NotEqual => "!=",
            ExpressionType.LessThan => "<",
            ExpressionType.LessThanOrEqual => "<=",
            ExpressionType.GreaterThan => ">",
            ExpressionType.GreaterThanOrEqual => ">=",
            ExpressionType.And => "&",
            ExpressionType.AndAlso => "&&",
            ExpressionType.Or => "|",
            ExpressionType.OrElse => "||",
            ExpressionType.ExclusiveOr => "^",
            ExpressionType.Add => "+",
            ExpressionType.Subtract => "-",
            ExpressionType.Multiply => "*",
            ExpressionType.Divide => "/",
            ExpressionType.Modulo => "%",
            ExpressionType.LeftShift => "<<",
            ExpressionType.RightShift => ">>",
            ExpressionType.Power => "**",
            ExpressionType.Assign => "=",
            ExpressionType.AddAssign => "+=",
            ExpressionType.SubtractAssign => "-=",
            ExpressionType.MultiplyAssign => "*=",
            ExpressionType.DivideAssign => "/=",
            ExpressionType.ModuloAssign => "%=",
            ExpressionType.LeftShiftAssign => "<<=",
            ExpressionType.RightShiftAssign => ">>=",
            ExpressionType.PowerAssign => "**=",
            ExpressionType.AndAssign => "&=",
            ExpressionType.OrAssign => "|=",
            ExpressionType.ExclusiveOrAssign => "^=",
            ExpressionType.AddChecked => "+",
            ExpressionType.SubtractChecked => "-",
            ExpressionType.MultiplyChecked => "*",
            ExpressionType.AddAssignChecked => "+=",
            ExpressionType.SubtractAssignChecked => "-=",
            ExpressionType.MultiplyAssignChecked => "*=",
            ExpressionType.Coalesce => "??",
            _ => throw new NotSupportedException(),
        };
    }

    /// <summary>
    /// Only the unchecked compound assignments are listed, so AddAssignChecked,
    /// SubtractAssignChecked and MultiplyAssignChecked still parenthesise binary operands.
    /// </summary>
    private bool IsAssignmentOperator()
    {
        return NodeType switch
        {
            ExpressionType.Assign or
                ExpressionType.AddAssign or
                ExpressionType.SubtractAssign or
                ExpressionType.MultiplyAssign or
                ExpressionType.DivideAssign or
                ExpressionType.ModuloAssign or
                ExpressionType.LeftShiftAssign or
                ExpressionType.RightShiftAssign or
                ExpressionType.PowerAssign or
                ExpressionType.AndAssign or
                ExpressionType.OrAssign or
                ExpressionType.ExclusiveOrAssign => true,
            _ => false,
        };
    }

    /// <summary>
    /// Only the add, subtract and multiply kinds have checked variants, which matches the checked
    /// entries in GetOperatorText.
    /// </summary>
    private bool IsCheckedOperator()
    {
        return NodeType switch
        {
            ExpressionType.AddChecked or
                ExpressionType.MultiplyChecked or
                ExpressionType.SubtractChecked or
                ExpressionType.AddAssignChecked or
                ExpressionType.MultiplyAssignChecked or
                ExpressionType.SubtractAssignChecked => true,
            _ => false,
        };
    }
}
