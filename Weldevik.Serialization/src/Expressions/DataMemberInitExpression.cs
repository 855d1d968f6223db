/*
 * Serializes an object-initializer expression such as new T(...) { A = x } as its converted
 * constructor call and its member bindings, and rebuilds it with Expression.MemberInit. Bindings
 * are typed as the abstract DataMemberBinding, so each element rebuilds as whichever MemberBinding
 * kind it was saved as.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataMemberInitExpression : DataExpression
    {
        [DataMember(Name = nameof(NewExpression))] private DataExpression _newExpression;
        [DataMember(Name = nameof(Bindings))] private DataMemberBinding[] _bindings;

        internal DataMemberInitExpression()
        {
        }

        public DataMemberInitExpression(MemberInitExpression memberInitExpression, DataExpression newExpression,
            IEnumerable<DataMemberBinding> bindings) : base(memberInitExpression)
        {
            _newExpression = newExpression;
            // A null binding sequence throws from ToArray.
            _bindings = bindings.ToArray();
        }

        public DataExpression NewExpression => _newExpression;

        public DataMemberBinding[] Bindings => _bindings;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            // The child is requested as a NewExpression because MemberInit takes only a
            // constructor call.
            var newExpression = _newExpression?.GetSystemExpression<NewExpression>(container);
            var bindings = _bindings?.Select(x => x.GetSystemInstance<MemberBinding>(container)).ToArray();
            return Expression.MemberInit(newExpression, bindings);
        }
    }
}
