/*
 * Represents an IndexExpression, either an array access or an indexed property, with an optional
 * instance node and argument nodes as children, instance first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Weldevik.Linq.Analysis;

internal class IndexNode:ExpressionNode
{
    private readonly ExpressionNode? _instance;
    private readonly ExpressionNode[] _arguments;
    private readonly MemberInfo? _member;

    public IndexNode(
        IndexExpression indexExpression,
        ExpressionNode? instance,
        IEnumerable<ExpressionNode> arguments)
        :base(indexExpression)
    {
        _instance=instance;
        _arguments=arguments.ToArray();
        // Indexer is null for an array access, so _member stays null and only the instance and the
        // brackets are written.
        if(indexExpression.Indexer!=null)
        {
            _member=indexExpression.Indexer;
        }

        AddChildren(_instance);
        AddChildren(_arguments);
    }

    public ExpressionNode? Instance=>_instance;
    public ExpressionNode[] Arguments=>_arguments;
    public MemberInfo? Member=>_member;

    /// <summary>
    /// Renders the instance, then "." and the indexer member when both exist, then the arguments in
    /// brackets. So arr[i] prints as "arr[i]", while an indexer on obj prints obj, a dot, the
    /// member and "[i]".
    /// </summary>
    protected override void Format(ExpressionFormatInfo info)
    {
        if(_instance!=null)
        {
            info.Value(_instance);
        }
        if(_member!=null)
        {
            if(_instance!=null)
            {
                info.Text(".");
            }
            info.Value(_member);
        }
        info.Text("[").List(_arguments, ", ").Text("]");
    }
}
