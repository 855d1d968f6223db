/*
 * Represents a ternary ConditionalExpression. It holds the test, true and false branch nodes as
 * children in that order and renders them as "test ? ifTrue : ifFalse".
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class ConditionalNode:ExpressionNode
{
    private readonly ExpressionNode _test;
    private readonly ExpressionNode _trueNode;
    private readonly ExpressionNode _falseNode;

    public ConditionalNode(
        ConditionalExpression conditionalExpression,
        ExpressionNode test,
        ExpressionNode trueNode,
        ExpressionNode falseNode)
        :base(conditionalExpression)
    {
        _test=test;
        _trueNode=trueNode;
        _falseNode=falseNode;
        AddChildren(_test, _trueNode, _falseNode);
    }

    public ExpressionNode Test=>_test;
    public ExpressionNode TrueNode=>_trueNode;
    public ExpressionNode FalseNode=>_falseNode;

    protected override void Format(ExpressionFormatInfo info)
    {
        // No parentheses are added around the whole or its parts, so nested conditionals render
        // flat, as in "a ? b : c ? d : e".
        info.Value(_test)
            .Text(" ? ")
            .Value(_trueNode)
            .Text(" : ")
            .Value(_falseNode);
    }
}
