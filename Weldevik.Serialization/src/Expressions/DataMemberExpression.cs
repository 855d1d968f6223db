/*
 * Serializes a field or property access as its converted instance expression plus the MemberInfo,
 * and rebuilds it with Expression.MakeMemberAccess.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataMemberExpression : DataExpression
    {
        [DataMember(Name = nameof(Instance))] private DataExpression _instance;
        [DataMember(Name = nameof(Member))] private MemberInfo _member;

        public DataMemberExpression(MemberExpression memberExpression, DataExpression instance) : base(memberExpression)
        {
            _instance = instance;
            _member = memberExpression.Member;
        }

        internal DataMemberExpression()
        {
        }

        public DataExpression Instance => _instance;

        public MemberInfo Member => _member;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            // A null _instance, as for a static member, passes null, so _member must then be
            // static. MakeMemberAccess picks a field or property access from the member's kind and
            // throws for any other kind of member.
            return Expression.MakeMemberAccess(_instance?.GetSystemExpression(container), _member);
        }
    }
}
