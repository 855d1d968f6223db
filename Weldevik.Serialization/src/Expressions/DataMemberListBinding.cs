/*
 * Serializes a collection initializer applied to a member, as in Items = { a, b } inside an object
 * initializer. It stores the inherited member and its element initializers, and rebuilds the node
 * with Expression.ListBind.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataMemberListBinding : DataMemberBinding
    {
        [DataMember(Name = nameof(Initializers))] private DataElementInit[] _initializers;

        public DataMemberListBinding(MemberListBinding memberListBinding, IEnumerable<DataElementInit> initializers) : base(memberListBinding)
        {
            _initializers = initializers.ToArray();
        }

        internal DataMemberListBinding()
        {
        }

        public DataElementInit[] Initializers => _initializers;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            var member = Member;
            var initializers = _initializers?.Select(x => x.GetSystemInstance<ElementInit>(container)).ToArray();
            // ListBind requires the member to be a field or property whose type implements
            // IEnumerable, and each initializer's Add method must fit that type.
            return Expression.ListBind(member, initializers);
        }
    }
}
