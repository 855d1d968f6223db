/*
 * Serializes a switch as its converted switch value, an optional default body, an optional
 * comparison method and its cases. It rebuilds the switch with the Expression.Switch overload that
 * takes an explicit result type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataSwitchExpression : DataExpression
    {
        [DataMember(Name = nameof(SwitchValue))] private DataExpression _switchValue;
        [DataMember(Name = nameof(DefaultBody))] private DataExpression _defaultBody;
        /// <summary>
        /// Null when the switch uses default equality; otherwise a method taking the switch value
        /// and a test value and returning a bool.
        /// </summary>
        [DataMember(Name = nameof(Comparison))] private MethodInfo _comparison;
        [DataMember(Name = nameof(Cases))] private DataSwitchCase[] _cases;

        internal DataSwitchExpression()
        {
        }

        public DataSwitchExpression(SwitchExpression switchExpression, DataExpression switchValue, DataExpression defaultBody, IEnumerable<DataSwitchCase> cases)
            : base(switchExpression)
        {
            _switchValue = switchValue;
            _defaultBody = defaultBody;
            _comparison = switchExpression.Comparison;
            _cases = cases.ToArray();
        }

        public DataExpression SwitchValue => _switchValue;

        public DataExpression DefaultBody => _defaultBody;

        public MethodInfo Comparison => _comparison;

        public DataSwitchCase[] Cases => _cases;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            var switchValue = _switchValue?.GetSystemExpression(container);
            var defaultBody = _defaultBody?.GetSystemExpression(container);
            var cases = _cases?.Select(x => x.GetSystemInstance<SwitchCase>(container)).ToArray();
            // Passing ExpressionType lets a void-typed switch hold case bodies of other types. If
            // the type is not void, every body must fit it, and Expression.Switch throws when no
            // default body is supplied.
            return Expression.Switch(ExpressionType, switchValue, defaultBody, _comparison, cases);
        }
    }
}
