/*
 * Serializes an object initializer (a constructor call followed by member bindings) and rebuilds
 * it with Expression.MemberInit. The new-expression and each binding are first turned back through
 * the shared container.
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
		[DataMember(Name = "NewExpression")]
		private DataExpression _newExpression;
		[DataMember(Name = "Bindings")]
		private DataMemberBinding[] _bindings;

		internal DataMemberInitExpression()
		{
			
		}

		public DataMemberInitExpression(MemberInitExpression memberInitExpression, DataExpression newExpression, IEnumerable<DataMemberBinding> bindings)
			: base(memberInitExpression)
		{
			_newExpression = newExpression;
			// A null binding sequence is stored as an empty array.
			_bindings = bindings?.ToArray() ?? [];
		}

		public DataExpression NewExpression => _newExpression;

		public DataMemberBinding[] Bindings => _bindings;


		protected override object CreateInstance(DataExpressionContainer container)
		{
			// The stored node is typed as DataExpression but must rebuild to a NewExpression, the
			// only form Expression.MemberInit accepts.
			var newExpression = _newExpression?.GetSystemExpression<NewExpression>(container);
			// Empty bindings become an empty array.
			var bindings = !_bindings.IsNullOrEmpty() ? _bindings.Select(x => x.GetSystemInstance<MemberBinding>(container)).ToArray() : [];
			// The null-forgiving operators only silence warnings; a null new expression
			// is passed straight to Expression.MemberInit.
			return Expression.MemberInit(newExpression!, bindings!);
		}
	}
}
