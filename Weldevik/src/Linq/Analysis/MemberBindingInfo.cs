/*
 * Abstract base for member bindings. It copies the binding kind and the bound member from a
 * MemberBinding and leaves formatting and any value nodes to derived types.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace Weldevik.Linq.Analysis;

internal abstract class MemberBindingInfo:ExpressionObject
{
    private readonly MemberBindingType _bindingType;
    private readonly MemberInfo _member;

    protected MemberBindingInfo(MemberBinding memberBinding)
    {
        _bindingType=memberBinding.BindingType;
        _member=memberBinding.Member;
    }
    
    public MemberBindingType BindingType=>_bindingType;
    public MemberInfo Member=>_member;
}
