/*
 * Holds a list-initializer expression (a constructor call followed by Add-style element
 * initializers) in a serializable form and rebuilds it. The constructor receives the
 * new-expression and the initializers already converted. CreateInstance turns each of them back
 * through the shared container and hands them to Expression.ListInit.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
	[DataContract]
	internal sealed class DataListInitExpression : DataExpression
	{
		[DataMember(Name = "NewExpression")]
		private DataNewExpression _newExpression;
		[DataMember(Name = "Initializers")]
		private DataElementInit[] _initializers;

		public DataListInitExpression(ListInitExpression listInitExpression, DataNewExpression newExpression, IEnumerable<DataElementInit> initializers)
			: base(listInitExpression)
		{
			_newExpression = newExpression;
			// A null initializer sequence is stored as an empty array, so the field is non-null
			// after construction.
			_initializers = initializers?.ToArray() ?? [];
		}

		internal DataListInitExpression()
		{
			
		}

		public DataNewExpression NewExpression => _newExpression;

		public DataElementInit[] Initializers => _initializers;

		protected override object CreateInstance(DataExpressionContainer container)
		{
			var newExpression = _newExpression.GetSystemExpression<NewExpression>(container);
			var initializers = !_initializers.IsNullOrEmpty() ? _initializers.Select(x => x.GetSystemInstance<ElementInit>(container)).ToArray() : [];
			return Expression.ListInit(newExpression, initializers);
		}
	}
}
