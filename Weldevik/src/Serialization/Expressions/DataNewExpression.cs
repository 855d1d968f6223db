/*
 * Serializes a constructor call with its arguments and, for anonymous types, the members those
 * arguments initialize. It rebuilds the call with the matching Expression.New overload.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
	[DataContract]
	internal sealed class DataNewExpression : DataExpression
	{
		[DataMember(Name = "Constructor")]
		private ConstructorInfo _constructor;
		[DataMember(Name = "Members")]
		private MemberInfo[] _members;
		[DataMember(Name = "Arguments")]
		private DataExpression[] _arguments;

		public DataNewExpression(NewExpression newExpression, IEnumerable<DataExpression> arguments) : base(newExpression)
		{
			_constructor = newExpression.Constructor;
			// Members is null for an ordinary constructor call and lists one member per argument
			// for an anonymous type such as new { A = 1 }.
			_members = newExpression.Members?.ToArray();
			_arguments = arguments?.ToArray() ?? [];
		}

		internal DataNewExpression()
		{
			
		}

		public ConstructorInfo Constructor => _constructor;

		public DataExpression[] Arguments => _arguments;

		protected override object CreateInstance(DataExpressionContainer container)
		{
			var arguments = !_arguments.IsNullOrEmpty() ? _arguments.Select(x => x.GetSystemExpression(container)).ToArray() : null;
			// A value type's parameterless new has no constructor, so the node is rebuilt from the
			// type the base class records.
			if (_constructor == null)
			{
				return Expression.New(ExpressionType);
			}

			if (_members.IsNullOrEmpty() || arguments is null)
			{
				return arguments is null ? Expression.New(_constructor) : Expression.New(_constructor, arguments);
			}
			else
			{
				return Expression.New(_constructor, arguments, _members);
			}
		}
	}
}
