/*
 * Roots a LINQ query at one mapped directory type. Its Expression is a constant node holding the
 * source itself, which operators such as Where or OrderBy wrap. CreateQuery hands the grown tree
 * to a DirectoryDataQueryProvider that shares the same context. MetaType exposes the mapping for
 * that type. Enumerating the source directly runs the bare constant expression through
 * LoadHelper.Execute with tracking on, so every loop issues a new directory search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Internal;

namespace Weldevik.DirectoryServices.Internal.Query {
	internal class DirectoryDataSource<T> : IQueryable<T>, IQueryProvider, IDirectoryQueryable {
		private readonly DirectoryContext _context;
		private readonly DirectoryMetaType _metaType;

		public DirectoryDataSource(DirectoryContext context, DirectoryMetaType metaType) {
			_context = context;
			_metaType = metaType;
		}

		public Type ElementType => typeof(T);
		/// <summary>
		/// Each read builds a new constant node over this instance, so the source keeps no query
		/// state of its own.
		/// </summary>
		public Expression Expression => Expression.Constant(this);
		public IQueryProvider Provider => this;
		public DirectoryMetaType MetaType => _metaType;

		public IQueryable<TElement> CreateQuery<TElement>(Expression expression) {
			var queryableType = typeof(IQueryable<TElement>);
			if(!queryableType.IsAssignableFrom(expression.Type))
				throw Errors.QueryableTypeNotCompatibleToExpressionType(queryableType, expression.Type);

			return new DirectoryDataQueryProvider<TElement>(_context, expression);
		}

		public IQueryable CreateQuery(Expression expression) {
			Type elementType = TypeHelper.GetElementType(expression.Type);
			var queryableType = typeof(IQueryable<>).MakeGenericType(elementType);
			// Expressions whose type is not IQueryable of the derived element type are rejected
			// before the provider is constructed by reflection.
			if(!queryableType.IsAssignableFrom(expression.Type))
				throw Errors.QueryableTypeNotCompatibleToExpressionType(queryableType, expression.Type);

			return (IQueryable)Activation.CreateInstance(typeof(DirectoryDataQueryProvider<>).MakeGenericType(elementType), _context, expression);
		}

		public TResult Execute<TResult>(Expression expression) {
			return (TResult)LoadHelper.Execute(_context, expression)!;
		}

		public object? Execute(Expression expression) {
			return LoadHelper.Execute(_context, expression);
		}

		public IEnumerator<T> GetEnumerator() {
			return ((IEnumerable<T>)LoadHelper.Execute(_context, Expression.Constant(this))!).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
