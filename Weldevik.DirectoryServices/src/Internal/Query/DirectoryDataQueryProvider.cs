/*
 * Wraps a LINQ expression tree built over a directory source and serves as both the queryable and
 * its provider. Each operator chained onto it yields a new instance that carries the same context
 * and the longer expression. Nothing runs until enumeration or an Execute call, which hands the
 * context and expression to LoadHelper.Execute. Every enumeration runs the search again instead of
 * reusing earlier results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Internal;

namespace Weldevik.DirectoryServices.Internal.Query {
	internal class DirectoryDataQueryProvider<T> : IOrderedQueryable<T>, IDirectoryQueryProvider, IQueryProvider {
		private readonly DirectoryContext _context;
		private readonly Expression _queryExpression;

		public DirectoryDataQueryProvider(DirectoryContext context, Expression queryExpression) {
			_context = context;
			_queryExpression = queryExpression;
		}

		public Type ElementType => typeof(T);
		public Expression Expression => _queryExpression;
		public IQueryProvider Provider => this;

		public IQueryable<TResult> CreateQuery<TResult>(Expression expression) {
			Type queryableType = typeof(IQueryable<TResult>);

			if(!queryableType.IsAssignableFrom(expression.Type))
				throw Errors.QueryableTypeNotCompatibleToExpressionType(queryableType, expression.Type);

			return new DirectoryDataQueryProvider<TResult>(_context, expression);
		}

		public IQueryable CreateQuery(Expression expression) {
			// The element type comes from the expression's type, and the closed
			// DirectoryDataQueryProvider is then built by reflection with the same context and
			// expression.
			Type elementType = TypeHelper.GetElementType(expression.Type);
			Type queryableType = typeof(IQueryable<>).MakeGenericType(elementType);

			if(!queryableType.IsAssignableFrom(expression.Type))
				throw Errors.QueryableTypeNotCompatibleToExpressionType(queryableType, expression.Type);

			return (IQueryable)Activation.CreateInstance(typeof(DirectoryDataQueryProvider<>).MakeGenericType(elementType), _context, expression);
		}

		/// <summary>
		/// Passes true for executeSubquery, so LoadHelper skips change tracking here, unlike the
		/// other Execute overloads and enumeration.
		/// </summary>
		public object? Execute() {
			return LoadHelper.Execute(_context, _queryExpression, true);
		}

		public object? Execute(Expression expression) {
			return LoadHelper.Execute(_context, expression);
		}

		public TElement Execute<TElement>(Expression expression) {
			return (TElement)LoadHelper.Execute(_context, expression)!;
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			return ((IEnumerable<T>)LoadHelper.Execute(_context, _queryExpression)!).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return ((IEnumerable)LoadHelper.Execute(_context, _queryExpression)!).GetEnumerator();
		}
	}
}
