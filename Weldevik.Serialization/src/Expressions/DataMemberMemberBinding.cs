/*
 * Serializes a nested initializer on a member, as in Inner = { X = 1 }, as the inherited member
 * plus its own bindings. Those bindings may be any DataMemberBinding, so the nesting can recurse
 * to any depth on rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataMemberMemberBinding : DataMemberBinding
    {
        [DataMember(Name = nameof(Bindings))] private DataMemberBinding[] _bindings;

        public DataMemberMemberBinding(MemberMemberBinding memberMemberBinding, IEnumerable<DataMemberBinding> bindings) : base(memberMemberBinding)
        {
            _bindings = bindings.ToArray();
        }

        internal DataMemberMemberBinding()
        {
        }

        public DataMemberBinding[] Bindings => _bindings;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            var bindings = _bindings?.Select(x => x.GetSystemInstance<MemberBinding>(container)).ToArray();
            // Expression.MemberBind checks that every inner binding targets a member of the outer
            // member's type.
            return Expression.MemberBind(Member, bindings);
        }
    }
}
