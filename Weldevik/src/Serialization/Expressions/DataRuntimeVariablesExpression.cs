/*
 * Serializes a runtime-variables expression, a list of variables exposed for reading and writing
 * at run time, and rebuilds it with Expression.RuntimeVariables.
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
		[DataMember(Name = "Variables")]
		private DataParameterExpression[] _variables;

		public DataRuntimeVariablesExpression(RuntimeVariablesExpression runtimeVariablesExpression,
			IEnumerable<DataParameterExpression> variables) : base(runtimeVariablesExpression)
		{
			_variables = variables?.ToArray() ?? [];
		}

		internal DataRuntimeVariablesExpression()
		{
			
		}

		public DataParameterExpression[] Variables => _variables;

		protected override object CreateInstance(DataExpressionContainer container)
		{
			// Each variable is rebuilt through the container as a ParameterExpression, the element
			// type Expression.RuntimeVariables takes.
			var variables = _variables.Select(x => x.GetSystemExpression<ParameterExpression>(container)).ToArray();
			return Expression.RuntimeVariables(variables);
		}
	}
}
