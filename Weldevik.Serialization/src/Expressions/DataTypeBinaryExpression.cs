/*
 * Saves a type-test expression (TypeIs or TypeEqual) as a data-contract object holding the
 * converted operand and the tested Type, and rebuilds the LINQ expression from them. The
 * constructor takes an operand that has already been converted, and copies the type operand from
 * the live expression. CreateInstance converts the operand back through the container, then picks
 * the factory from NodeType.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataTypeBinaryExpression : DataExpression
    {
        [DataMember(Name = "Operand")]
        private DataExpression _operand;
        [DataMember(Name = "TypeOperand")]
        private Type _typeOperand;

        public DataTypeBinaryExpression(TypeBinaryExpression typeBinaryExpression, DataExpression operand)
            : base(typeBinaryExpression)
        {
            this._operand = operand;
            this._typeOperand = typeBinaryExpression.TypeOperand;
        }

        internal DataTypeBinaryExpression()
        {
        }

        public DataExpression Operand => this._operand;
        public Type TypeOperand => this._typeOperand;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            // A missing operand gives null here, and the Expression factories then throw
            // ArgumentNullException.
            Expression operand = this._operand?.GetSystemExpression(container);
            var typeOperand = this._typeOperand;
            switch (this.NodeType)
            {
                case System.Linq.Expressions.ExpressionType.TypeIs:
                    return Expression.TypeIs(operand, typeOperand);

                case System.Linq.Expressions.ExpressionType.TypeEqual:
                    return Expression.TypeEqual(operand, typeOperand);
            }

            // Any other node type stored here, such as Convert, ends with its name as the message.
            throw new InvalidOperationException(this.NodeType.ToString());
        }
    }
}
