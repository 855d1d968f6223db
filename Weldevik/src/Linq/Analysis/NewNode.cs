/*
 * Represents a constructor call, keeping the constructor, the argument nodes and any members the
 * arguments initialize; a missing member list becomes an empty array. Format prints new, then the
 * declaring type when there is a constructor, then the arguments in parentheses.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Linq;

namespace Weldevik.Linq.Analysis;

internal class NewNode : ExpressionNode
{
    private readonly ConstructorInfo _constructor;
    private readonly MemberInfo[] _members;
    private readonly ExpressionNode[] _arguments;

    public NewNode(
        NewExpression newExpression,
        IEnumerable<ExpressionNode> arguments)
        : base(newExpression)
    {
        _constructor = newExpression.Constructor;
        _members = newExpression.Members?.ToArray() ?? [];
        _arguments = arguments.ToArray();
        AddChildren(_arguments);
    }

    public ConstructorInfo Constructor => _constructor;
    public MemberInfo[] Members => _members;
    public ExpressionNode[] Arguments => _arguments;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text("new");
        // Constructor is null when a value type is created without a constructor, and then only
        // new() is printed.
        if (_constructor is not null)
        {
            info.Text(" ").Value(_constructor.DeclaringType!);
        }

        info.Text("(").List(_arguments, ", ").Text(")");
    }
}
