/*
 * Saves a unary expression with its converted operand, its optional operator method and, for a
 * generic method, that method's type arguments, and rebuilds it as a LINQ UnaryExpression. The
 * constructor records the method only when the live expression has one. CreateInstance converts
 * the operand through the container and restores the method's generic arguments. It then calls
 * Expression.MakeUnary with the stored node type, using ExpressionType as the result type.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataUnaryExpression : DataExpression
    {
        [DataMember(Name = "Operand")]
        private DataExpression _operand;
        [DataMember(Name = "Method")]
        private MethodInfo _method;
        [DataMember(Name = "GenericTypeArguments")]
        private Type[] _genericTypeArguments;

        public DataUnaryExpression(UnaryExpression unaryExpression, DataExpression operand)
            : base(unaryExpression)
        {
            this._operand = operand;

            var method = unaryExpression.Method;

            if (method != null)
            {
                this._method = method;
                // A method that is not generic stores null here, and CreateInstance then skips the
                // generic step.
                this._genericTypeArguments = method.IsGenericMethod ? method.GetGenericArguments() : null;
            }
        }

        internal DataUnaryExpression()
        {
        }

        public DataExpression Operand => this._operand;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            var operand = this._operand?.GetSystemExpression(container);
            var method = this._method;

            if (method == null)
            {
                // With no method, MakeUnary uses the built-in operator for NodeType. The result
                // type matters for nodes such as Convert, whose target exists only there.
                return Expression.MakeUnary(this.NodeType, operand, this.ExpressionType);
            }
            else
            {
                // MakeGenericMethod runs only when arguments were recorded; a null or empty array
                // leaves the method as it was deserialized.
                if (method.IsGenericMethod)
                {
                    var genericTypeArguments = this._genericTypeArguments;

                    if (genericTypeArguments != null && genericTypeArguments.Length > 0)
                    {
                        method = method.MakeGenericMethod(genericTypeArguments);
                    }
                }

                // The method given here becomes the operator's implementation, overriding the
                // built-in behaviour for NodeType.
                return Expression.MakeUnary(this.NodeType, operand, this.ExpressionType, method);
            }
        }
    }
}
