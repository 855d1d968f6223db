/*
 * Describes a nested member initializer: a member whose own members are set by further bindings.
 * Format prints the member, an equals sign, and a block of those bindings separated by a comma and
 * a line break. Null bindings become an empty array.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;

namespace Weldevik.Linq.Analysis;

internal class MemberMemberBindingInfo(
    MemberMemberBinding memberMemberBinding,
    IEnumerable<MemberBindingInfo> bindings)
    : MemberBindingInfo(memberMemberBinding)
{
    private readonly MemberBindingInfo[] _bindings = bindings?.ToArray() ?? [];

    public MemberBindingInfo[] Bindings => _bindings;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Value(Member).Text(" = ").BeginBlock();

        for (var i = 0; i < _bindings.Length; i++)
        {
            if (i > 0)
            {
                info.Text(", ").NewLine();
            }

            info.Indent().Value(_bindings[i]);
        }

        info.EndBlock();
    }
}
