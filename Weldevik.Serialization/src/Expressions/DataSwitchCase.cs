/*
 * Holds one case of a switch, its converted body and the test values that select it, and rebuilds
 * a SwitchCase with Expression.SwitchCase. Unlike most types here it is built from converted parts
 * only, with no source node passed in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataSwitchCase : DataExpressionObject
    {
        [DataMember(Name = nameof(Body))] private DataExpression _body;
        [DataMember(Name = nameof(TestValues))] private DataExpression[] _testValues;

        internal DataSwitchCase()
        {
        }

        public DataSwitchCase(DataExpression body, IEnumerable<DataExpression> testValues)
        {
            _body = body;
            // A null test-value sequence throws from ToArray.
            _testValues = testValues.ToArray();
        }

        public DataExpression Body => _body;

        public DataExpression[] TestValues => _testValues;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            var body = _body?.GetSystemExpression(container);
            var testValues = _testValues?.Select(x => x.GetSystemExpression(container)).ToArray();
            // Expression.SwitchCase requires at least one test value, so an empty array throws
            // here.
            return Expression.SwitchCase(body, testValues);
        }
    }
}
