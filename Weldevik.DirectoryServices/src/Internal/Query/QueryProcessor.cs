/*
 * Runs one LINQ query against the directory. The constructor resolves the entity's meta type and
 * builds a statement holding its select expression. ExecuteSingle and ExecuteEnumerator then run a
 * QueryAnalyzer over the expression, store the resulting query text in the shared QueryContext,
 * and create a DirectoryDataEnumerator from the select list that the analysis filled in.
 * ExecuteSingle reads every row into a list and applies the recorded First, FirstOrDefault, Single
 * or SingleOrDefault to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

using LinqExpression = System.Linq.Expressions.Expression;

namespace Weldevik.DirectoryServices.Internal.Query
{
	internal class QueryProcessor<TEntity, TResult> : DisposableFrameworkObject, IQueryProcessor<TResult>
	{
		private readonly DirectoryContext _context;
		private readonly QueryContext _queryContext;
		private readonly LinqExpression _expression;
		private readonly QueryStatement<TEntity, TResult> _queryStatement;

		public QueryProcessor(DirectoryContext context, LinqExpression expression)
		{
			this._context = context;
			this._queryContext = new QueryContext(context);
			this._expression = expression;
			// An entity type missing from the metadata model fails here, before any analysis.
			var entityType = context.MetaModel.GetMetaType(typeof(TEntity));

			if (entityType == null)
			{
				throw new InvalidOperationException();
			}

			this._queryStatement = new QueryStatement<TEntity, TResult>(this._queryContext, entityType);
		}

		public DirectoryContext Context
		{
			get { return this._context; }
		}

		public QueryContext QueryContext
		{
			get { return this._queryContext; }
		}

		public DirectoryMetaModel MetaModel
		{
			get { return this._context.MetaModel; }
		}

		public LinqExpression Expression
		{
			get { return this._expression; }
		}

		public QueryStatement<TEntity, TResult> QueryStatement
		{
			get { return this._queryStatement; }
		}

		protected override void Dispose(bool disposing)
		{
			// The query context is disposed only on the first Dispose call.
			if (!this.IsDisposed)
			{
				this._queryContext.Dispose();
			}

			base.Dispose(disposing);
		}

		public TElement ExecuteSingle<TElement>()
		{
			// Create the instance that will analyze the query
			var analyzer = new QueryAnalyzer<TEntity, TResult>(this._queryContext, this);

			// Analyze the query
			analyzer.Execute();

			// Store the select query in the query context
			this._queryContext.QueryString = this._queryStatement.ResultSelectExpression.ToQueryString();

			// Analysis records a SingleFunction only for First, FirstOrDefault, Single or
			// SingleOrDefault, and the list operation below matches it. Example: Single over two
			// rows throws InvalidOperationException, and SingleOrDefault over zero rows returns
			// default.
			var selectList = this._queryStatement.ResultSelectExpression.SelectList;
			if (selectList.SingleFunction.HasValue)
			{
				using (DirectoryDataEnumerator<TEntity, TElement> reader = CreateDirectoryDataReaderEnumerator<TElement>())
				{
					// All returned rows are materialized before the single-result rule is applied.
					var items = reader.AsIEnumerable().ToList();

					switch (selectList.SingleFunction.Value)
					{
						case SingleFunctionType.Single:
							{
								return items.Single();
							}
						case SingleFunctionType.SingleOrDefault:
							{
								return items.SingleOrDefault()!;
							}
						case SingleFunctionType.First:
							{
								return items.First();
							}
						case SingleFunctionType.FirstOrDefault:
							{
								return items.FirstOrDefault()!;
							}
						default:
							{
								throw new InvalidOperationException($"{nameof(SingleFunctionType)}: {selectList.SingleFunction.Value}");
							}
					}
				}
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		public IEnumerator<TResult> ExecuteEnumerator()
		{
			// Create the instance that will analyze the query
			var analyzer = new QueryAnalyzer<TEntity, TResult>(this._queryContext, this);

			// Analyze the query
			analyzer.Execute();

			// Store the select query in the query context
			this._queryContext.QueryString = this._queryStatement.ResultSelectExpression.ToQueryString();

			return CreateDirectoryDataReaderEnumerator<TResult>();
		}

		/// <summary>
		/// Reads the projection data from the select list, so it must run after the analyzer has
		/// filled it in.
		/// </summary>
		private DirectoryDataEnumerator<TEntity, TElement> CreateDirectoryDataReaderEnumerator<TElement>()
		{
			var selectList = this._queryStatement.ResultSelectExpression.SelectList;

			return new DirectoryDataEnumerator<TEntity, TElement>(
				this._context,
				this._queryContext,
				selectList.Constructor,
				selectList.ConstructorArgumentIndexes,
				selectList.SelectExpressions,
				selectList.SimpleType);
		}
	}
}
