/*
 * Serves as the base for query tree visitors: it gives each one access to the query context, its
 * directory context and the metadata model, and passes Errors.NotSupported_Method to the
 * ExtendedExpressionVisitor base.
 */
using System.Linq.Expressions;

using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.DirectoryExpressions;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Linq;

using LinqExpression = System.Linq.Expressions.Expression;

namespace Weldevik.DirectoryServices.Internal.Query
{
	internal class QueryExpressionVisitor : ExtendedExpressionVisitor
	{
		private readonly QueryContext _queryContext;

		public QueryExpressionVisitor(QueryContext queryContext)
			: base(Errors.NotSupported_Method)
		{
			this._queryContext = queryContext;
		}

		public QueryContext QueryContext
		{
			get { return this._queryContext; }
		}

		public DirectoryContext Context
		{
			get { return this._queryContext.Context; }
		}

		public DirectoryMetaModel MetaModel
		{
			get { return this._queryContext.MetaModel; }
		}
	}
}
