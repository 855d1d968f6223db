/*
 * Serializes a parameter or block variable as its name, with the type held by the base, and
 * rebuilds it with Expression.Parameter.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataParameterExpression : DataExpression
    {
        [DataMember(Name = nameof(Name))] private string _name;

        public DataParameterExpression(ParameterExpression parameterExpression) : base(parameterExpression)
        {
            _name = parameterExpression.Name;
        }

        internal DataParameterExpression()
        {
        }

        public string Name => _name;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            // Each call creates a new ParameterExpression. Expression trees match parameters by
            // reference, not by name, so two calls with the same name give two distinct variables.
            return Expression.Parameter(ExpressionType, _name);
        }
    }
}
