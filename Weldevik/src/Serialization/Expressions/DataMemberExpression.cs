/*
 * Serializes a field or property access and rebuilds it. Before calling
 * Expression.MakeMemberAccess, it resolves the member again by name on the type it is accessed
 * through.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataMemberExpression : DataExpression
    {
        [DataMember(Name = "Instance")]
        private DataExpression _instance;
        [DataMember(Name = "Member")]
        private MemberInfo _member;

        public DataMemberExpression(MemberExpression memberExpression, DataExpression instance)
            : base(memberExpression)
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
            var instance = _instance?.GetSystemExpression(container);
            // For a static member there is no instance, so the lookup falls back to the member's
            // declaring type.
            var type = instance?.Type ?? _member.DeclaringType ?? ExpressionType;
            var member = _member;
            // The member is looked up by kind and name across public, non-public, instance, static
            // and inherited static members, and the first match wins. For example, with Count
            // accessed on a List<int> instance, the search runs on List<int> and returns its Count
            // property.
            var memberMatch = type
                .FindMembers(member.MemberType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy, Type.FilterName, member.Name)
                .FirstOrDefault()!;
            return Expression.MakeMemberAccess(instance!, memberMatch);
        }
    }
}
