/*
 * Abstract base for serialized member bindings, holding the binding kind and the target member
 * read from the source MemberBinding. Each subclass adds its own payload and builds the
 * MemberBinding node in its own CreateInstance, reading Member from here.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal abstract class DataMemberBinding : DataExpressionObject
    {
        [DataMember(Name = nameof(BindingType))] private MemberBindingType _bindingType;
        [DataMember(Name = nameof(Member))] private MemberInfo _member;

        protected DataMemberBinding(MemberBinding memberBinding)
        {
            _bindingType = memberBinding.BindingType;
            _member = memberBinding.Member;
        }

        internal DataMemberBinding()
        {
        }

        public MemberBindingType BindingType => _bindingType;

        public MemberInfo Member => _member;
    }
}
