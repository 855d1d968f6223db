/*
 * Holds a fixed piece of query text that this class returns verbatim, never parenthesized.
 * StringMemberProcessor uses it to carry wildcard patterns such as abc*.
 */
using System;
using Weldevik.DirectoryServices.Internal.Query;
using Weldevik.Runtime;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions
{
    internal class DirectoryLiteralExpression : DirectoryExpression
    {
        private readonly Type _expressionType;
        private readonly string _literal;

        public DirectoryLiteralExpression(QueryContext queryContext, Type expressionType, string literal) : base(queryContext, DirectoryNodeType.Literal)
        {
            _expressionType = expressionType;
            _literal = literal;
        }

        public override Type ExpressionType => _expressionType;

        public override bool RequiresParentheses => false;

        /// <summary>
        /// Two literals are equal only when both the declared type and the exact text match. The
        /// hash combines the same two values, so equal nodes hash alike.
        /// </summary>
        protected override bool EqualsCore(DirectoryExpression? obj)
        {
            if (obj is not DirectoryLiteralExpression dl)
            {
                return false;
            }

            return _expressionType == dl._expressionType &&
                   _literal == dl._literal;
        }

        protected override int GetHashCodeCore()
        {
            return RuntimeServices.CreateHashCode(_expressionType, _literal);
        }

        protected override string GetQueryString()
        {
            return _literal;
        }
    }
}
