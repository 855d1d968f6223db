/*
 * Translates a Select lambda into the select list of a select expression. A direct access to a
 * mapped member of the lambda parameter becomes a simple value. A constructor call becomes the
 * constructor, one select expression per distinct argument and an index map from parameter to
 * expression. Anything else is translated whole by a DirectoryExpressionVisitor and typed by the
 * expression's own type. Nothing is recorded when the result type equals the entity type.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

using Weldevik.DirectoryServices.Internal.DirectoryExpressions;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Utils;
using LinqExpression = System.Linq.Expressions.Expression;

namespace Weldevik.DirectoryServices.Internal.Query
{
	internal class SelectExpressionProcessor<TEntity, TResult> : FrameworkObject
	{
		private readonly QueryContext _queryContext;
		private readonly LambdaExpression _expression;
		private readonly SelectExpression<TEntity, TResult> _selectExpression;
		private readonly SelectList<TEntity, TResult> _selectList;

		public SelectExpressionProcessor(
			QueryContext queryContext,
			LambdaExpression expression,
			SelectExpression<TEntity, TResult> selectExpression)
		{
			this._queryContext = queryContext;
			this._expression = expression;
			this._selectExpression = selectExpression;
			this._selectList = this._selectExpression.SelectList;
		}

		public void Execute()
		{
			var entityType = typeof(TEntity);
			var resultType = typeof(TResult);

			// A Select that returns the entity itself needs no projection; the materializer builds
			// the entity from its meta type instead.
			if (this._expression == null || entityType == resultType)
			{
				return;
			}

			LinqExpression expression = this._expression.Body;

			// Only a member accessed directly on the parameter, such as u.Mail, can match here; a
			// chain like u.Manager.Mail gets no meta member and falls through to the general path
			// below.
			if (expression is MemberExpression memberExpression)
			{
				var member = this.FindMetaMember(memberExpression);

				if (member != null)
				{
					_selectList.SimpleType = member.MemberType;
					DirectoryMetaMemberExpression directoryMetaMemberExpression
						= DirectoryExpression.MakeMember(
							this._queryContext, member);
					_selectList.AddSelectExpression(directoryMetaMemberExpression);
					return;
				}
			}

			if (expression is NewExpression newExpression)
			{
				var ctor = newExpression.Constructor;

				if (ctor == null)
				{
					throw new InvalidOperationException();
				}

				var arguments = newExpression.Arguments;
				// Entry i gives the position of the select expression that feeds constructor
				// argument i.
				var constructorArgumentIndexes = new int[arguments.Count];
				var expressions = new List<DirectoryExpression>();

				for (int index = 0; index < arguments.Count; index++)
				{
					var argument = arguments[index];
					var directoryMetaMemberExpression = this.GetDirectoryExpression(argument);

					// An argument that is the lambda parameter itself, as in new X(u), cannot be
					// translated and stops processing.
					if (directoryMetaMemberExpression is null)
					{
						throw new InvalidOperationException();
					}

					// A repeated argument reuses an earlier position, found by List.IndexOf and so
					// by the expression's Equals. Example: new { A = u.Name, B = u.Name, C =
					// u.Mail } gives two select expressions and the indexes [0, 0, 1], provided
					// the two Name translations compare equal.
					var indexOf = expressions.IndexOf(directoryMetaMemberExpression);

					if (indexOf >= 0)
					{
						constructorArgumentIndexes[index] = indexOf;
					}
					else
					{
						expressions.Add(directoryMetaMemberExpression);
						constructorArgumentIndexes[index] = expressions.Count - 1;
						_selectList.AddSelectExpression(directoryMetaMemberExpression);
					}
				}

				this._selectList.SetConstructorInfo(ctor, constructorArgumentIndexes);
				return;
			}

			this._selectList.SimpleType = expression.Type;
			this.ProcessExpression(expression);
		}

		private void ProcessExpression(LinqExpression expression)
		{
			var sqlExpression = GetDirectoryExpression(expression);
			_selectList.AddSelectExpression(sqlExpression);
		}

		private DirectoryExpression? GetDirectoryExpression(LinqExpression expression)
		{
			if (expression is ParameterExpression)
			{
				return null;
			}

			var expressionVisitor = new DirectoryExpressionVisitor<TEntity, TResult>(
				this._queryContext,
				this._selectExpression,
				expression);
			expressionVisitor.Visit();
			return expressionVisitor.GetSqlExpression();
		}

		private DirectoryMetaMember? FindMetaMember(MemberExpression node)
		{
			var parameterExpression = node.Expression as ParameterExpression;

			if (parameterExpression == null)
			{
				return null;
			}

			// The meta type comes from the parameter's own type; an unmapped type or member yields
			// null.
			var metaType = this._selectExpression.QueryContext.MetaModel.GetMetaType(parameterExpression.Type);
			var metaMember = metaType?.GetMember(node.Member);
			return metaMember;
		}
	}
}
