/*
 * Represents a comparison between two query expressions, always with a boolean result type, and
 * renders it as an LDAP filter body without outer parentheses. Negate returns a new node for the
 * opposite comparison over the same Left and Right operands. ToQueryString renders both operands
 * first, then joins them with the operator for the node type.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Weldevik.DirectoryServices.Internal.QueryExpressions
{
    [SuppressMessage("Microsoft.Usage", "CA2236:CallBaseClassMethodsOnISerializableTypes")]
    internal class QueryLogicalExpression : QueryBinaryExpression
    {
        public QueryLogicalExpression(QueryExpressionNodeType nodeType, QueryExpression left, QueryExpression right)
            : base(nodeType, left, right)
        {
        }

        public override Type ExpressionType
        {
            get { return typeof(bool); }
        }

        /// <summary>
        /// Flips the operator and keeps the operand order, so not (a &lt;= b) becomes a &gt; b.
        /// Node types outside the six comparisons return this instance unchanged.
        /// </summary>
        public QueryLogicalExpression Negate()
        {
            QueryLogicalExpression result;

            switch (NodeType)
            {
                case QueryExpressionNodeType.Equal:
                    result = new QueryLogicalExpression(QueryExpressionNodeType.NotEqual, Left, Right);
                    break;

                case QueryExpressionNodeType.NotEqual:
                    result = new QueryLogicalExpression(QueryExpressionNodeType.Equal, Left, Right);
                    break;

                case QueryExpressionNodeType.GreaterThanOrEqual:
                    result = new QueryLogicalExpression(QueryExpressionNodeType.LessThan, Left, Right);
                    break;

                case QueryExpressionNodeType.LessThanOrEqual:
                    result = new QueryLogicalExpression(QueryExpressionNodeType.GreaterThan, Left, Right);
                    break;

                case QueryExpressionNodeType.GreaterThan:
                    result = new QueryLogicalExpression(QueryExpressionNodeType.LessThanOrEqual, Left, Right);
                    break;

                case QueryExpressionNodeType.LessThan:
                    result = new QueryLogicalExpression(QueryExpressionNodeType.GreaterThanOrEqual, Left, Right);
                    break;

                default:
                    result = this;
                    break;
            }

            return result;
        }

        public override string ToQueryString()
        {
            string left = Left.ToQueryString();
            string right = Right.ToQueryString();

            // When both operands are empty the filter body is empty; so is it for any node type
            // not listed below.
            if (!string.IsNullOrEmpty(left) || !string.IsNullOrEmpty(right))
            {
                switch (NodeType)
                {
                    case QueryExpressionNodeType.Equal:
                        // With an empty right side, equality means the attribute is absent and
                        // inequality means it is present: left "cn" gives "!(cn=*)" and "cn=*".
                        return string.IsNullOrEmpty(right) ? "!(" + left + "=*)" : left + "=" + right;

                    case QueryExpressionNodeType.NotEqual:
                        return string.IsNullOrEmpty(right) ? left + "=*" : $"!({left}={right})";

                    case QueryExpressionNodeType.GreaterThanOrEqual:
                        return left + ">=" + right;

                    case QueryExpressionNodeType.LessThanOrEqual:
                        return left + "<=" + right;

                    case QueryExpressionNodeType.GreaterThan:
                        // A strict comparison is written as non-strict and not equal: left "n" and
                        // right "3" give "&(n>=3)(!(n=3))".
                        return $"&({left}>={right})(!({left}={right}))";

                    case QueryExpressionNodeType.LessThan:
                        return $"&({left}<={right})(!({left}={right}))";
                }
            }

            return string.Empty;
        }
    }
}
