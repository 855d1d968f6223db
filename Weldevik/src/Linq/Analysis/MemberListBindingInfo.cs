/*
 * Describes a member bound to a collection initializer. It prints as the member, an equals sign,
 * and a block of its element initializers separated by a comma and a line break. A null
 * initializer sequence is stored as an empty array.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;

namespace Weldevik.Linq.Analysis;

internal class MemberListBindingInfo(
    MemberListBinding memberListBinding,
    IEnumerable<ElementInitInfo> initializers)
    : MemberBindingInfo(memberListBinding)
{
    private readonly ElementInitInfo[] _initializers = initializers?.ToArray() ?? [];

    public ElementInitInfo[] Initializers => _initializers;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Value(Member).Text(" = ").BeginBlock();

        for (var i = 0; i < _initializers.Length; i++)
        {
            if (i > 0)
            {
                info.Text(", ").NewLine();
            }

            info.Indent().Value(_initializers[i]);
        }

        info.EndBlock();
    }
}
