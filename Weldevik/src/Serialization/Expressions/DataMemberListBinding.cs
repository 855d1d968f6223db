/*
 * Serializes a list binding, such as Items = { 1, 2 } inside an object initializer, and rebuilds
 * it with Expression.ListBind on the member the base class holds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
	[DataContract]
	internal sealed class DataMemberListBinding : DataMemberBinding
	{
		[DataMember(Name = "Initializers")]
		private DataElementInit[] _initializers;

		public DataMemberListBinding(MemberListBinding memberListBinding, IEnumerable<DataElementInit> initializers) : base(memberListBinding)
		{
			// A null initializer sequence is stored as an empty array.
			_initializers = initializers?.ToArray() ?? [];
		}
		
		internal DataMemberListBinding()
		{
			
		}

		public DataElementInit[] Initializers => _initializers;

		protected override object CreateInstance(DataExpressionContainer container)
		{
			var member = Member;
			// As in DataListInitExpression, an empty initializer list becomes an
			// empty array.
			var initializers = !_initializers.IsNullOrEmpty() ? _initializers.Select(x => x.GetSystemInstance<ElementInit>(container)).ToArray() : new ElementInit[0];
			// Expression.ListBind applies each initializer's Add method to this member's value, so
			// the member must be a field or property whose type accepts them.
			return Expression.ListBind(member, initializers!);
		}
	}
}
