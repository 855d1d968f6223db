/*
 * Serializes a switch expression: its tested value, optional default body, optional comparison
 * method and cases. It rebuilds it with Expression.Switch. Each case is a DataSwitchCase, rebuilt
 * through the container into a SwitchCase before the switch itself is assembled.
 */
using System;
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
		[DataMember(Name = "SwitchValue")]
		private DataExpression _switchValue;
		[DataMember(Name = "DefaultBody")]
		private DataExpression _defaultBody;
		[DataMember(Name = "Comparison")]
		private MethodInfo _comparison;
		[DataMember(Name = "Cases")]
		private DataSwitchCase[] _cases;

		internal DataSwitchExpression()
		{
		}

		public DataSwitchExpression(
			SwitchExpression switchExpression,
			DataExpression switchValue,
			DataExpression defaultBody,
			IEnumerable<DataSwitchCase> cases)
			: base(switchExpression)
		{
			_switchValue = switchValue;
			_defaultBody = defaultBody;
			// Comparison is null when the switch uses default equality between the switch value
			// and the test values.
			_comparison = switchExpression.Comparison;
			_cases = cases?.ToArray() ?? [];
		}

		public DataExpression SwitchValue => _switchValue;

		public DataExpression DefaultBody => _defaultBody;

		public MethodInfo Comparison => _comparison;

		public DataSwitchCase[] Cases => _cases;

		protected override object CreateInstance(DataExpressionContainer container)
		{
			var switchValue = _switchValue?.GetSystemExpression(container);
			var defaultBody = _defaultBody?.GetSystemExpression(container);
			// With no cases, null is passed on instead of an empty array.
			var cases = !_cases.IsNullOrEmpty() ? _cases.Select(x => x.GetSystemInstance<SwitchCase>(container)).ToArray() : null;
			return Expression.Switch(switchValue!, defaultBody, _comparison, cases!);
		}
	}
}
