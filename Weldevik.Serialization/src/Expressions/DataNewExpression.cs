/*
 * Serializes a constructor call as the ConstructorInfo, the converted arguments and, where the
 * source node named them, the members the arguments initialize, as anonymous types do. On rebuild
 * it picks the Expression.New overload that matches what is present.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataNewExpression : DataExpression
    {
        [DataMember(Name = nameof(Constructor))] private ConstructorInfo _constructor;
        [DataMember(Name = "Members")] private MemberInfo[] _members;
        [DataMember(Name = nameof(Arguments))] private DataExpression[] _arguments;

        public DataNewExpression(NewExpression newExpression, IEnumerable<DataExpression> arguments) : base(newExpression)
        {
            _constructor = newExpression.Constructor;
            // Kept null when the source node has no members rather than turned into an empty
            // array.
            _members = newExpression.Members?.ToArray();
            _arguments = arguments.ToArray();
        }

        internal DataNewExpression()
        {
        }

        public ConstructorInfo Constructor => _constructor;

        public DataExpression[] Arguments => _arguments;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            var arguments = _arguments?.Select(x => x.GetSystemExpression(container)).ToArray();
            // A NewExpression has no constructor when it creates a value type with its default
            // value, as in new int(); such a node is rebuilt from the stored type alone.
            if (_constructor == null)
            {
                return Expression.New(ExpressionType);
            }

            // Members are used only together with arguments, since each member pairs with the
            // argument at the same index.
            if (!_members.IsNullOrEmpty() && arguments != null)
            {
                return Expression.New(_constructor, arguments, _members);
            }

            return arguments == null ? Expression.New(_constructor) : Expression.New(_constructor, arguments);
        }
    }
}
