/*
 * Serializes a RuntimeVariablesExpression, which gives read and write access to a set of variables
 * at run time. It stores the converted variable list and rebuilds the node with
 * Expression.RuntimeVariables.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataRuntimeVariablesExpression : DataExpression
    {
        [DataMember(Name = nameof(Variables))] private DataParameterExpression[] _variables;

        public DataRuntimeVariablesExpression(RuntimeVariablesExpression runtimeVariablesExpression, IEnumerable<DataParameterExpression> variables) : base(
            runtimeVariablesExpression)
        {
            _variables = variables.ToArray();
        }

        internal DataRuntimeVariablesExpression()
        {
        }

        public DataParameterExpression[] Variables => _variables;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            // These must resolve to the same ParameterExpression instances declared by the
            // enclosing block or lambda, or compilation reports them as undefined.
            var variables = _variables?.Select(x => x.GetSystemExpression<ParameterExpression>(container)).ToArray();
            return Expression.RuntimeVariables(variables);
        }
    }
}
