/*
 * Represents invoking a delegate or lambda expression. It holds the target node and the argument
 * nodes as children in that order and renders them as "Invoke(target, a, b)".
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class InvocationNode:ExpressionNode
{
    private readonly ExpressionNode _target;
    private readonly ExpressionNode[] _arguments;

    public InvocationNode(
        InvocationExpression invocationExpression,
        ExpressionNode target,
        IEnumerable<ExpressionNode> arguments)
        :base(invocationExpression)
    {
        _target=target;
        _arguments=arguments.ToArray();
        AddChildren(_target);
        AddChildren(_arguments);
    }

    public ExpressionNode Target=>_target;
    public ExpressionNode[] Arguments=>_arguments;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text("Invoke(").Value(_target);
        // The separator is written only when there are arguments, so a call with none prints
        // "Invoke(target)".
        if(_arguments.Length>0)
        {
            info.Text(", ").List(_arguments, ", ");
        }
        info.Text(")");
    }
}
