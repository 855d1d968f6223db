/*
 * Walks a LINQ query expression tree and records its meaning in the current select expression of a
 * QueryProcessor's statement. Execute first adds an objectClass filter for the mapped entity type,
 * then visits the tree from the outermost call inward. Each handler translates its lambda argument
 * with a DirectoryExpressionVisitor and stores the result as a where condition, a sort key, a
 * projection or a single-result mode; only then does it visit its source argument. Because of this
 * order, clauses are met last to first relative to how the query was written.
 */
using System;
using System.Linq.Expressions;

using Weldevik.DirectoryServices.Internal.DirectoryExpressions;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.Linq;
using LinqExpression = System.Linq.Expressions.Expression;

namespace Weldevik.DirectoryServices.Internal.Query
{
	internal class QueryAnalyzer<TEntity, TResult> : QueryExpressionVisitor
	{
		/// <summary>
		/// Supplies the expression to analyze and the statement whose select expression receives
		/// the results.
		/// </summary>
		private readonly QueryProcessor<TEntity, TResult> _processor;

		public QueryAnalyzer(
			QueryContext queryContext,
			QueryProcessor<TEntity, TResult> processor)
			: base(queryContext)
		{
			this._processor = processor;
		}

		public LinqExpression Expression
		{
			get { return this._processor.Expression; }
		}

		private SelectExpression<TEntity, TResult> CurrentSelectExpression
		{
			get
			{
				return this._processor.QueryStatement.CurrentSelectExpression;
			}
		}

		public void Execute()
		{
			var entityType = this.QueryContext.MetaModel.GetMetaType<TEntity>();

			if (entityType == null)
			{
				throw new InvalidOperationException();
			}

			// The query is restricted to entries whose objectClass matches the mapped entity type
			// before any filter from the query is added.
			var whereExpression = DirectoryExpression.MakeEqual(
				this.QueryContext,
				DirectoryExpression.MakeLiteral(this.QueryContext, typeof(string), "objectClass"),
				DirectoryExpression.MakeType(this.QueryContext, entityType));

			this.CurrentSelectExpression.WhereClause.AddCondition(whereExpression);
			this.Visit(this.Expression);
		}

		protected override LinqExpression VisitQueryableFirst(MethodCallExpression node)
		{
			return this.HandleSingle(node, SingleFunctionType.First);
		}

		protected override LinqExpression VisitQueryableFirstOrDefault(MethodCallExpression node)
		{
			return this.HandleSingle(node, SingleFunctionType.FirstOrDefault);
		}

		protected override LinqExpression VisitQueryableOrderBy(MethodCallExpression node)
		{
			return this.HandleOrderBy(node, OrderByDirection.Ascending);
		}

		protected override LinqExpression VisitQueryableOrderByDescending(MethodCallExpression node)
		{
			return this.HandleOrderBy(node, OrderByDirection.Descending);
		}

		protected override LinqExpression VisitQueryableSelect(MethodCallExpression node)
		{
			var operandExpression = node.Arguments[0];
			// Quote wrappers are removed to reach the lambda, which is processed into the current
			// select list before the source is visited.
			var selectExpression = node.Arguments[1].RemoveOuterQuoteExpressions() as LambdaExpression;
			var processor = new SelectExpressionProcessor<TEntity, TResult>(this.QueryContext, selectExpression!, this.CurrentSelectExpression);

			// Process the select expression
			processor.Execute();

			this.Visit(operandExpression);
			return node;
		}

		protected override LinqExpression VisitQueryableSingle(MethodCallExpression node)
		{
			return this.HandleSingle(node, SingleFunctionType.Single);
		}

		protected override LinqExpression VisitQueryableSingleOrDefault(MethodCallExpression node)
		{
			return this.HandleSingle(node, SingleFunctionType.SingleOrDefault);
		}

		protected override LinqExpression VisitQueryableThenBy(MethodCallExpression node)
		{
			return this.HandleOrderBy(node, OrderByDirection.Ascending);
		}

		protected override LinqExpression VisitQueryableThenByDescending(MethodCallExpression node)
		{
			return this.HandleOrderBy(node, OrderByDirection.Descending);
		}

		protected override LinqExpression VisitQueryableWhere(MethodCallExpression node)
		{
			var operandExpression = node.Arguments[0];
			var filterExpressionValue = node.Arguments[1].RemoveOuterQuoteExpressions();
			var expressionVisitor = new DirectoryExpressionVisitor<TEntity, TResult>(
				this.QueryContext,
				CurrentSelectExpression,
				filterExpressionValue);
			expressionVisitor.Visit();
			// Each Where adds one condition to the same where clause, alongside the objectClass
			// condition from Execute.
			this.CurrentSelectExpression.WhereClause.AddCondition(expressionVisitor.GetSqlExpression());
			this.Visit(operandExpression);
			return node;
		}

		private LinqExpression HandleSingle(MethodCallExpression node, SingleFunctionType function)
		{
			var operandExpression = node.Arguments[0];
			this.CurrentSelectExpression.SelectList.SingleFunction = function;

			if (function == SingleFunctionType.Single || function == SingleFunctionType.SingleOrDefault)
			{
				// Single and SingleOrDefault must see a second match to tell one result from many,
				// so two entries are allowed; First and FirstOrDefault need only one.
				this.CurrentSelectExpression.MaxCount = 2;
			}
			else
			{
				this.CurrentSelectExpression.MaxCount = 1;
			}

			// The overloads with a predicate, such as First(x => ...), carry it as a second
			// argument, which becomes one more where condition.
			if (node.Arguments.Count > 1)
			{
				var singleExpression = node.Arguments[1].RemoveOuterQuoteExpressions();
				var expressionVisitor = new DirectoryExpressionVisitor<TEntity, TResult>(
					this.QueryContext,
					CurrentSelectExpression,
					singleExpression);
				expressionVisitor.Visit();
				this.CurrentSelectExpression.WhereClause.AddCondition(expressionVisitor.GetSqlExpression());
			}

			this.Visit(operandExpression);
			return node;
		}

		private LinqExpression HandleOrderBy(
			MethodCallExpression node,
			OrderByDirection direction)
		{
			var operandExpression = node.Arguments[0];
			var keySelectorExpression = node.Arguments[1].RemoveOuterQuoteExpressions();
			var expressionVisitor = new DirectoryExpressionVisitor<TEntity, TResult>(
				this.QueryContext,
				CurrentSelectExpression,
				keySelectorExpression);
			expressionVisitor.Visit();
			// OrderBy, ThenBy and their descending forms share this path and differ only in
			// direction; OrderByClause puts the keys back into written order.
			this.CurrentSelectExpression.OrderByClause.AddOrderByItem(expressionVisitor.GetSqlExpression(), direction);
			this.Visit(operandExpression);
			return node;
		}
	}
}
