/*
 * Serializes an array creation, either from listed elements or from dimension lengths, as the
 * element type plus child expressions. It rebuilds it according to the node type the base class
 * keeps.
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
		[DataMember(Name = "ElementType")]
		private Type _elementType;
		[DataMember(Name = "Expressions")]
		private DataExpression[] _expressions;

		internal DataNewArrayExpression()
		{
		}

		public DataNewArrayExpression(NewArrayExpression newArrayExpression, IEnumerable<DataExpression> expressions)
			: base(newArrayExpression)
		{
			var type = newArrayExpression.Type;
			// The array type is reduced to its element type, which the factory methods expect;
			// both int[] and int[,] give int.
			_elementType = type.GetElementType();
			_expressions = expressions?.ToArray() ?? [];
		}

		public Type ElementType => _elementType;

		public DataExpression[] Expressions => _expressions;

		protected override object CreateInstance(DataExpressionContainer container)
		{
			var type = _elementType;
			var expressions = _expressions?.Select(x => x.GetSystemExpression(container)).ToArray() ?? [];
			// For NewArrayBounds the children are lengths, so new int[2, 3] rebuilds from the
			// constants 2 and 3. Any other node type throws.
			return NodeType switch
			{
				ExpressionType.NewArrayInit => Expression.NewArrayInit(type, expressions),
				ExpressionType.NewArrayBounds => Expression.NewArrayBounds(type, expressions),
				_ => throw new InvalidOperationException(NodeType.ToString())
			};
		}
	}
}
