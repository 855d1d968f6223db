/*
 * Collects the sort keys of one select expression and renders them as an ORDER BY clause with one
 * comma-separated item per key, or as an empty string when no key was added.
 */
using System.Collections.Generic;
using System.Text;

using Weldevik.DirectoryServices.Internal.DirectoryExpressions;

namespace Weldevik.DirectoryServices.Internal.Query
{
	internal class OrderByClause<TEntity, TResult> : FrameworkObject, IQueryText
	{
		readonly SelectExpression<TEntity, TResult> _selectExpression;
		readonly List<OrderByItem> _orderByItems = new List<OrderByItem>();

		public OrderByClause(SelectExpression<TEntity, TResult> selectExpression)
		{
			_selectExpression = selectExpression;
		}

		public override string ToString() => ToQueryString();

		public string ToQueryString()
		{
			var stringBuilder = new StringBuilder();

			if (_orderByItems.Count == 0)
			{
				return string.Empty;
			}

			stringBuilder.Append("ORDER BY ");

			for (int index = 0; index < _orderByItems.Count; index++)
			{
				var orderByItem = _orderByItems[index];

				if (index > 0)
				{
					stringBuilder.Append(", ");
				}
				stringBuilder.Append(orderByItem.ToQueryString());
			}

			return stringBuilder.ToString();
		}

		public void AddOrderByItem(DirectoryExpression? expression, OrderByDirection direction)
		{
			if (expression is null)
			{
				return;
			}

			// The analyzer meets the outermost call first, so ThenBy arrives before OrderBy;
			// inserting at the front restores written order. Example: OrderBy(a).ThenBy(b) adds b,
			// then a, giving ORDER BY a, b.
			this._orderByItems.Insert(0, new OrderByItem(expression, direction));
		}
	}
}
