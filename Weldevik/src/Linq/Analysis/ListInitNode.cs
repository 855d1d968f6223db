/*
 * Represents a collection initializer: the constructing NewNode followed by a block of Add
 * entries, one per indented line, separated by commas.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

#pragma warning disable IL2026 // Handle ExpressionVisitor Visit* method accessed properties
internal class ListInitNode:ExpressionNode
{
    private readonly NewNode _newExpression;
    private readonly ElementInitInfo[] _initializers;

    public ListInitNode(
        ListInitExpression listInitExpression,
        NewNode newExpression,
        IEnumerable<ElementInitInfo> initializers)
        :base(listInitExpression)
    {
        _newExpression=newExpression;
        // A null initializer sequence becomes an empty array, which renders as the new expression
        // with an empty block.
        _initializers=initializers?.ToArray()??[];
        AddChildren(_newExpression);
        // ElementInitInfo is not a node, so each initializer's argument nodes are added directly
        // as children of this node. They come after the new expression, in initializer order.
        foreach(var initializer in _initializers)
        {
            AddChildren(initializer.Arguments);
        }
    }

    public NewNode NewExpression=>_newExpression;
    public ElementInitInfo[] Initializers=>_initializers;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Value(_newExpression).BeginBlock();

        for(var i=0;i<_initializers.Length;i++)
        {
            if(i>0)
            {
                info.Text(", ").NewLine();
            }

            info.Indent().Value(_initializers[i]);
        }

        info.EndBlock();
    }
}
