/*
 * Gives each predicate processor shorthand access to one shared expression visitor. Visiting,
 * pushing and popping all go through that visitor's stack, and this is how processors hand back
 * their translated nodes. The processors shown visit arguments, pop the directory nodes those
 * visits leave, combine them, and push the result for the caller to pop.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Weldevik.DirectoryServices.Internal.Query;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions.Query
{
    internal abstract class BasePredicateProcessor<TEntity, TResult> : FrameworkObject
    {
        private readonly DirectoryExpressionVisitor<TEntity, TResult> _visitor;

        protected BasePredicateProcessor(DirectoryExpressionVisitor<TEntity, TResult> visitor)
        {
            _visitor = visitor;
        }

        protected DirectoryExpressionVisitor<TEntity, TResult> Visitor => _visitor;

        protected QueryContext QueryContext => _visitor.QueryContext;

        protected Expression Visit(Expression node)
        {
            return _visitor.Visit(node);
        }

        protected void Push(DirectoryExpression expression)
        {
            _visitor.Push(expression);
        }

        protected DirectoryExpression Pop()
        {
            return _visitor.Pop();
        }

        /// <summary>
        /// Both the single and list forms of VisitAndPop forward to the visitor, which performs the
        /// visit and the pop together.
        /// </summary>
        protected DirectoryExpression VisitAndPop(Expression node)
        {
            return _visitor.VisitAndPop(node);
        }

        protected DirectoryExpression[] VisitAndPop(IList<Expression> nodes)
        {
            return _visitor.VisitAndPop(nodes);
        }

        protected void InvokeProviderMethodAndPushLiteral(Type expressionType, Func<string, string> func, Expression arg)
        {
            _visitor.InvokeProviderMethodAndPushLiteral(expressionType, func, arg);
        }

        protected void InvokeProviderMethodAndPushLiteral(Type expressionType, Func<string, string, string> func, Expression arg, Expression arg2)
        {
            _visitor.InvokeProviderMethodAndPushLiteral(expressionType, func, arg, arg2);
        }
    }
}
