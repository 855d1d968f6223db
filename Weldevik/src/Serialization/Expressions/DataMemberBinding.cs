/*
 * Common base for the serialized member bindings. It keeps the binding kind and the bound member,
 * and each subclass adds its own values and rebuilds the matching binding.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
	internal abstract class DataMemberBinding : DataExpressionObject
	{
		[DataMember(Name = "BindingType")]
		private MemberBindingType _bindingType;
		[DataMember(Name = "Member")]
		private MemberInfo _member;

		protected DataMemberBinding(MemberBinding memberBinding)
		{
			_bindingType = memberBinding.BindingType;
			_member = memberBinding.Member;
		}

		internal DataMemberBinding()
		{
			
		}

		public MemberBindingType BindingType => _bindingType;

		public MemberInfo Member => _member;
	}
}
