/*
 * Holds a query's list of select expressions, created with exactly one entry.
 * ResultSelectExpression is the first entry, whose text becomes the query string, and
 * CurrentSelectExpression is the last, which the analyzer fills; while there is one entry they are
 * the same object.
 */
using System.Collections.Generic;

using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.Query
{
	internal class QueryStatement<TEntity, TResult> : FrameworkObject
	{
		private readonly QueryContext _queryContext;
		private readonly DirectoryMetaType _metaType;
		private readonly List<SelectExpression<TEntity, TResult>> _selectExpressions;

		public QueryStatement(QueryContext queryContext, DirectoryMetaType metaType)
		{
			this._queryContext = queryContext;
			this._metaType = metaType;

			this._selectExpressions = new List<SelectExpression<TEntity, TResult>>()
			{
				new SelectExpression<TEntity, TResult>(this._queryContext, this),
			};
		}

		public QueryContext QueryContext
		{
			get { return this._queryContext; }
		}

		public DirectoryMetaType MetaType
		{
			get { return this._metaType; }
		}

		public List<SelectExpression<TEntity, TResult>> SelectExpressions
		{
			get { return this._selectExpressions; }
		}

		public SelectExpression<TEntity, TResult> ResultSelectExpression
		{
			get { return this._selectExpressions[0]; }
		}

		public SelectExpression<TEntity, TResult> CurrentSelectExpression
		{
			get { return this._selectExpressions[this._selectExpressions.Count - 1]; }
		}
	}
}
