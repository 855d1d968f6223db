/*
 * Renders one sort key as the key's own query text, followed by DESC when the direction is
 * descending.
 */
using System.Text;

using Weldevik.DirectoryServices.Internal.DirectoryExpressions;

namespace Weldevik.DirectoryServices.Internal.Query
{
	internal class OrderByItem : FrameworkObject, IQueryText
	{
		DirectoryExpression _expression;
		OrderByDirection _direction;

		internal OrderByItem(DirectoryExpression expression, OrderByDirection direction)
		{
			_expression = expression;
			_direction = direction;
		}

		public override string ToString() => ToQueryString();

		public string ToQueryString()
		{
			var stringBuilder = new StringBuilder();

			stringBuilder.Append(_expression.ToQueryString());

			// Ascending adds no suffix, so the bare key means ascending; a descending key renders
			// as its text plus " DESC".
			if (_direction == OrderByDirection.Descending)
			{
				stringBuilder.Append(" DESC");
			}

			return stringBuilder.ToString();
		}
	}
}
