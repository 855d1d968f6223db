/*
 * Represents a field or property access. It holds the instance node, which is null for a static
 * member, and the accessed member, and it registers the instance as a child.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace Weldevik.Linq.Analysis;

internal class MemberNode : ExpressionNode
{
    private readonly ExpressionNode _instance;
    private readonly MemberInfo _member;

    public MemberNode(MemberExpression memberExpression, ExpressionNode instance)
        : base(memberExpression)
    {
        _instance = instance;
        _member = memberExpression.Member;

        AddChildren(_instance);
    }

    public ExpressionNode Instance => _instance;
    public MemberInfo Member => _member;

    protected override void Format(ExpressionFormatInfo info)
    {
        // When the instance reports a compiler-generated type, the prefix is dropped and only the
        // member prints. Otherwise the instance, or for a static member its declaring type, comes
        // before a dot.
        if (_instance is { IsCompilerGeneratedType: true })
        {
            info.Value(_member);
        }
        else
        {
            if (_instance is not null)
            {
                info.Value(_instance).Text(".");
            }
            else if (_member.DeclaringType != null)
            {
                info.Value(_member.DeclaringType).Text(".");
            }

            info.Value(_member);
        }
    }
}
