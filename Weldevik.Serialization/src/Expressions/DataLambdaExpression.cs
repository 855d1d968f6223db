/*
 * Captures a LambdaExpression's name, tail-call flag, return type, already-converted body and
 * parameters in serializable fields, and rebuilds an equivalent lambda from them. The caller
 * converts the children and hands them to the constructor. CreateInstance turns each child back
 * into an expression node through the container, then calls Expression.Lambda.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataLambdaExpression : DataExpression
    {
        [DataMember(Name = "Name")] private string _name;
        [DataMember(Name = "TailCall")] private bool _tailCall;
        [DataMember(Name = "ReturnType")] private Type _returnType;
        [DataMember(Name = nameof(Body))] private DataExpression _body;
        [DataMember(Name = nameof(Parameters))] private DataParameterExpression[] _parameters;

        public DataLambdaExpression(LambdaExpression lambdaExpression, DataExpression body, IEnumerable<DataParameterExpression> parameters) : base(lambdaExpression)
        {
            _name = lambdaExpression.Name;
            _tailCall = lambdaExpression.TailCall;
            _returnType = lambdaExpression.ReturnType;
            _body = body;
            // A null parameter sequence becomes an empty array, so Parameters is never null for
            // objects built by this constructor.
            _parameters = parameters?.ToArray() ?? [];
        }

        internal DataLambdaExpression()
        {
        }

        public DataExpression Body => _body;

        public DataParameterExpression[] Parameters => _parameters;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            var body = _body?.GetSystemExpression(container);
            var parameters = _parameters?.Select(x => x.GetSystemExpression<ParameterExpression>(container)).ToArray();
            // ExpressionType is passed as the delegate type. The parameter nodes used in the body
            // must be the same instances as those in this list, or the lambda will not compile.
            return Expression.Lambda(ExpressionType, body, _name, _tailCall, parameters);
        }
    }
}
