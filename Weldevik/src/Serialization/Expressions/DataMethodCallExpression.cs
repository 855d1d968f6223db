/*
 * Serializes a method call: the MethodInfo, the optional target, the arguments and any generic
 * type arguments. It rebuilds the call with Expression.Call. The rebuilt target picks between the
 * instance and static overloads, and whether any arguments exist picks between the overloads with
 * and without them.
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
	internal sealed class DataMethodCallExpression : DataExpression
	{
		[DataMember(Name = "Method")]
		private MethodInfo _method;
		[DataMember(Name = "Instance")]
		private DataExpression _instance;
		[DataMember(Name = "Arguments")]
		private DataExpression[] _arguments;
		[DataMember(Name = "GenericTypeArguments")]
		private Type[] _genericTypeArguments;
		
		public DataMethodCallExpression(MethodCallExpression methodCallExpression, DataExpression instance, IEnumerable<DataExpression> arguments) : base(methodCallExpression)
		{
			var method = methodCallExpression.Method;
			_method = method;
			_instance = instance;
			_arguments = arguments?.ToArray() ?? [];
			// Type arguments are recorded only for generic methods; for Enumerable.Select<int,
			// string> they are int and string.
			_genericTypeArguments = method.IsGenericMethod ? method.GetGenericArguments() : null;
		}

		internal DataMethodCallExpression()
		{
			
		}

		public MethodInfo Method => _method;

		public DataExpression Instance => _instance;

		public DataExpression[] Arguments => _arguments;

		protected override object CreateInstance(DataExpressionContainer container)
		{
			var method = _method;
			var instance = _instance?.GetSystemExpression(container);
			var arguments = !_arguments.IsNullOrEmpty() ? _arguments.Select(x => x.GetSystemExpression(container)).ToArray() : null;
			// The recorded type arguments are applied again with MakeGenericMethod, which accepts
			// only a generic method definition.
			if (method.IsGenericMethod && !_genericTypeArguments.IsNullOrEmpty())
			{
				method = method.MakeGenericMethod(_genericTypeArguments);
			}

			// A null target means a static call.
			if (instance != null)
			{
				return arguments is null ? Expression.Call(instance, method) : Expression.Call(instance, method, arguments);
			}

			return arguments is null ? Expression.Call(method) : Expression.Call(method, arguments);
		}
	}
}
