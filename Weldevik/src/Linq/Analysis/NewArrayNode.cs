/*
 * Represents the creation of an array, either from listed elements or from dimension bounds. The
 * element type is read from the array type, and the element or bound nodes become children.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System;
using System.Linq;

namespace Weldevik.Linq.Analysis;

internal class NewArrayNode : ExpressionNode
{
    private readonly Type _elementType;
    private readonly ExpressionNode[] _expressions;

    public NewArrayNode(
        NewArrayExpression newArrayExpression,
        IEnumerable<ExpressionNode> expressions)
        : base(newArrayExpression)
    {
        Type type = newArrayExpression.Type;
        _elementType = type.GetElementType()!;
        _expressions = expressions.ToArray();
        AddChildren(_expressions);
    }

    public Type ElementType => _elementType;
    public ExpressionNode[] Expressions => _expressions;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text("new ").Value(_elementType);

        if (NodeType == ExpressionType.NewArrayInit)
        {
            // An initialized array prints its element nodes comma-separated inside a block after
            // the empty brackets.
            info.Text("[]").BeginBlock().List(_expressions, ", ").EndBlock();
        }
        else if (NodeType == ExpressionType.NewArrayBounds)
        {
            info.Text("[");

            // Each bound expression is one dimension, so the brackets get one comma fewer than
            // there are bounds: bounds 2, 3, 4 print as new T[,,](2, 3, 4).
            var rank = _expressions.Length - 1;
            if (rank > 0)
            {
                info.Text(new string(',', rank));
            }

            info.Text("]");
            info.Text("(").List(_expressions, ", ").Text(")");
        }
        else
        {
            throw new InvalidOperationException();
        }
    }
}
