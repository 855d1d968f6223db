/*
 * Serializes a method call as the MethodInfo, the converted instance and argument expressions, and
 * the type arguments of a generic method. It rebuilds the call through the Expression.Call
 * overload that fits the parts present. A null instance marks a static call and selects the static
 * overloads.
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
        [DataMember(Name = nameof(Method))] private MethodInfo _method;
        [DataMember(Name = nameof(Instance))] private DataExpression _instance;
        [DataMember(Name = nameof(Arguments))] private DataExpression[] _arguments;
        [DataMember(Name = "GenericTypeArguments")] private Type[] _genericTypeArguments;

        public DataMethodCallExpression(MethodCallExpression methodCallExpression, DataExpression instance, IEnumerable<DataExpression> arguments) :
            base(methodCallExpression)
        {
            _method = methodCallExpression.Method;
            _instance = instance;
            _arguments = arguments.ToArray();
            // Null for a non-generic method; for a generic call such as Select<int, string> this
            // records [int, string].
            _genericTypeArguments = _method.IsGenericMethod ? _method.GetGenericArguments() : null;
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
            var arguments = _arguments?.Select(x => x.GetSystemExpression(container)).ToArray();
            // Runs only when the method is generic and type arguments were stored; non-generic
            // methods skip it.
            if (method.IsGenericMethod && _genericTypeArguments != null)
            {
                method = method.MakeGenericMethod(_genericTypeArguments);
            }

            // A null instance means a static call.
            if (instance == null)
            {
                // The constructor always fills _arguments, so a null array can only come from
                // deserialized data; it selects the argument-less overload.
                return arguments == null ? Expression.Call(method) : Expression.Call(method, arguments);
            }

            return arguments == null ? Expression.Call(instance, method) : Expression.Call(instance, method, arguments);
        }
    }
}
