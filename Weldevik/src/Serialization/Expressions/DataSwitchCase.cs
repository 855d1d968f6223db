/*
 * Serializes one case of a switch, its body and the values that select it, and rebuilds it with
 * Expression.SwitchCase for DataSwitchExpression to collect.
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
		[DataMember(Name = "Body")]
		private DataExpression _body;
		[DataMember(Name = "TestValues")]
		private DataExpression[] _testValues;

		internal DataSwitchCase()
		{
			
		}

		/// <summary>
		/// Built from already converted parts alone, with no source SwitchCase; a null test-value
		/// sequence is stored as an empty array.
		/// </summary>
		public DataSwitchCase(DataExpression body, IEnumerable<DataExpression> testValues)
		{
			_body = body;
			_testValues = testValues?.ToArray() ?? [];
		}

		public DataExpression Body => _body;

		public DataExpression[] TestValues => _testValues;

		protected override object CreateInstance(DataExpressionContainer container)
		{
			var body = _body?.GetSystemExpression(container);
			var testValues = !_testValues.IsNullOrEmpty() ? _testValues.Select(x => x.GetSystemExpression(container)).ToArray() : [];
			return Expression.SwitchCase(body!, testValues);
		}
	}
}
