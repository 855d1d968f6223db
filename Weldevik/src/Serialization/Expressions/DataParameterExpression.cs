/*
 * Serializes a parameter or variable by name and rebuilds it with the type the base class records.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataParameterExpression : DataExpression
    {
        [DataMember(Name = "Name")]
        private string _name;

        public DataParameterExpression(ParameterExpression parameterExpression)
            : base(parameterExpression)
        {
            _name = parameterExpression.Name;
        }

        internal DataParameterExpression()
        {
            
        }

        public string Name => _name;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            // Each call creates a new ParameterExpression, and expression trees match parameters
            // by reference, not by name.
            return Expression.Parameter(ExpressionType, _name);
        }
    }
}
