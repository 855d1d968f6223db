/*
 * Acts as both the queryable and its provider, so each LINQ operator returns a new QueryProvider
 * that holds the extended expression and the original entity type. Enumeration and Execute build a
 * QueryProcessor typed by that entity type and by the current element type, and the processor
 * analyzes and runs the query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Internal;

namespace Weldevik.DirectoryServices.Internal.Query
{
	internal class QueryProvider<TEntity> : FrameworkObject, IOrderedQueryable<TEntity>, IQueryProvider
	{
		private readonly DirectoryContext _context;
		/// <summary>
		/// The mapped entity type being queried, kept unchanged when Select changes the element
		/// type.
		/// </summary>
		private readonly Type _entityType;
		private readonly Expression? _expression;

		public QueryProvider(DirectoryContext context, Type entityType, Expression? expression)
		{
			this._context = context;
			this._entityType = entityType;
			this._expression = expression;
		}

		public DirectoryContext Context
		{
			get { return this._context; }
		}

		public Type ElementType
		{
			get { return typeof(TEntity); }
		}

		public Expression Expression
		{
			// A root query has no expression, so it stands for itself as a constant node.
			get { return this._expression ?? Expression.Constant(this); }
		}

		public IQueryProvider Provider
		{
			get { return this; }
		}

		public override string ToString()
		{
			if (!string.IsNullOrEmpty(this._context.Name))
			{
				return this._context.Name;
			}
			else
			{
				return $"{this.GetType().Name}<{typeof(TEntity).Name}> (Id={this.Id})";
			}
		}


		public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
		{
			return new QueryProvider<TElement>(_context, _entityType, expression);
		}

		public IQueryable CreateQuery(Expression expression)
		{
			var elementType = TypeHelper.GetElementType(expression.Type);

			// Reflection builds a QueryProvider of the element type that TypeHelper reads from the
			// expression's type, keeping the context and the entity type.
			return (IQueryable)Activation.CreateInstance(
				typeof(QueryProvider<>).MakeGenericType(elementType),
				this._context,
				this._entityType,
				expression);
		}

		public TElement Execute<TElement>(Expression expression)
		{
			var processor = CreateQueryProcessor(expression);

			using (processor)
			{
				return processor.ExecuteSingle<TElement>();
			}
		}

		public IEnumerator<TEntity> GetEnumerator()
		{
			var processor = CreateQueryProcessor(this.Expression);

			using (processor)
			{
				return processor.ExecuteEnumerator();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public object Execute(Expression expression)
		{
			throw new NotSupportedException();
		}

		private IQueryProcessor<TEntity> CreateQueryProcessor(Expression expression)
		{
			// Here TEntity is the element type. Example: Select(u => u.Name) over users gives a
			// QueryProvider<string> whose entity type is User, so the processor built is
			// QueryProcessor<User, string>.
			return (IQueryProcessor<TEntity>)Activation.CreateInstance(
				typeof(QueryProcessor<,>).MakeGenericType(this._entityType, typeof(TEntity)),
				this._context,
				expression);
		}
	}
}
