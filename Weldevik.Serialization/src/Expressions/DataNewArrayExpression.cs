/*
 * Serializes both array-creation node kinds, initialized arrays like new[] { a, b } and bounded
 * arrays like new T[n, m]. Both are stored as an element type plus a list of converted
 * expressions. NodeType from the base selects the factory used on rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataNewArrayExpression : DataExpression
    {
        [DataMember(Name = nameof(ElementType))] private Type _elementType;
        [DataMember(Name = nameof(Expressions))] private DataExpression[] _expressions;

        internal DataNewArrayExpression()
        {
        }

        public DataNewArrayExpression(NewArrayExpression newArrayExpression, IEnumerable<DataExpression> expressions) : base(newArrayExpression)
        {
            var containerType = newArrayExpression.Type;
            // For int[] and int[,] alike this gives int; the rank is not stored, so for a bounds
            // array it comes from the number of bound expressions rebuilt.
            _elementType = containerType.GetElementType();
            _expressions = expressions.ToArray();
        }

        public Type ElementType => _elementType;

        public DataExpression[] Expressions => _expressions;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            var elementType = _elementType;
            // A null list becomes empty; NewArrayInit then builds a zero-length array, while
            // NewArrayBounds throws because it needs at least one bound.
            var expressions = _expressions?.Select(x => x.GetSystemExpression(container)).ToArray() ?? [];
            return NodeType switch
            {
                System.Linq.Expressions.ExpressionType.NewArrayInit => Expression.NewArrayInit(elementType, expressions),
                System.Linq.Expressions.ExpressionType.NewArrayBounds => Expression.NewArrayBounds(elementType, expressions),
                _ => throw new System.InvalidOperationException(NodeType.ToString()),
            };
        }
    }
}
