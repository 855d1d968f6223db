/*
 * Serializes a nested member binding, such as Address = { City = "X" } inside an object
 * initializer. It rebuilds it with Expression.MemberBind from the base class's member and the
 * rebuilt inner bindings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
	[DataContract]
	internal sealed class DataMemberMemberBinding : DataMemberBinding
	{
		[DataMember(Name = "Bindings")]
		private DataMemberBinding[] _bindings;

		public DataMemberMemberBinding(MemberMemberBinding memberMemberBinding, IEnumerable<DataMemberBinding> bindings) : base(memberMemberBinding)
		{
			// A null binding sequence is stored as an empty array.
			_bindings = bindings?.ToArray() ?? [];
		}
		
		internal DataMemberMemberBinding()
		{
			
		}

		public DataMemberBinding[] Bindings => _bindings;

		protected override object CreateInstance(DataExpressionContainer container)
		{
			// Empty bindings become an empty array, as Expression.MemberBind takes no null.
			var bindings = !_bindings.IsNullOrEmpty() ? _bindings.Select(x => x.GetSystemInstance<MemberBinding>(container)).ToArray() : [];
			return Expression.MemberBind(Member, bindings);
		}
	}
}
