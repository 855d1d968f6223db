/*
 * Combines child expressions under ConditionalAnd or ConditionalOr and renders them as an LDAP
 * filter body: the operator character followed by each child in parentheses. The children are kept
 * in insertion order in one list, filled by either constructor. Each child is rendered through its
 * own ToQueryString only when the query text is built.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Weldevik.DirectoryServices.Internal.Query;
using Weldevik.Runtime;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions
{
    internal class DirectoryConditionalExpression : DirectoryExpression
    {
        private readonly List<DirectoryExpression> _expressions = new List<DirectoryExpression>();

        public DirectoryConditionalExpression(QueryContext queryContext, DirectoryNodeType nodeType, DirectoryExpression left, DirectoryExpression right)
            : base(queryContext, nodeType)
        {
            _expressions.Add(left);
            _expressions.Add(right);
        }

        /// <summary>
        /// A null sequence yields a node with no children, which renders as an empty string.
        /// </summary>
        public DirectoryConditionalExpression(QueryContext queryContext, DirectoryNodeType nodeType, IEnumerable<DirectoryExpression> expressions)
            : base(queryContext, nodeType)
        {
            if (expressions != null)
            {
                _expressions.AddRange(expressions);
            }
        }

        public override Type ExpressionType
        {
            get { return typeof(bool); }
        }

        public override bool RequiresParentheses
        {
            get { return true; }
        }

        protected override bool EqualsCore(DirectoryExpression obj)
        {
            DirectoryConditionalExpression other = obj as DirectoryConditionalExpression;
            if (other == null)
            {
                return false;
            }

            // Two nodes are equal only when they have the same node type and child lists that
            // IsEqualTo accepts. The hash mixes the node type with a hash of the list, so it
            // matches these same fields.
            return NodeType == other.NodeType && _expressions.IsEqualTo(other._expressions);
        }

        protected override int GetHashCodeCore()
        {
            return RuntimeServices.CreateHashCode(NodeType, RuntimeServices.CreateHashCode(_expressions));
        }

        protected override string GetQueryString()
        {
            if (_expressions.Count == 0)
            {
                return string.Empty;
            }

            // A single child is returned as rendered, with no operator prefix and no extra
            // parentheses, since the caller wraps the result.
            if (_expressions.Count == 1)
            {
                return _expressions[0].ToQueryString();
            }

            // Like the other nodes the result has no outer parentheses, for example "&(a=1)(b=2)";
            // the caller adds them.
            StringBuilder builder = new StringBuilder();

            // Only the two conditional node types get a prefix; any other node type leaves the
            // builder empty before the children are appended. Two children "a=1" and "b=2" under
            // ConditionalOr give "|(a=1)(b=2)".
            switch (NodeType)
            {
                case DirectoryNodeType.ConditionalAnd:
                    builder.Append('&');
                    break;

                case DirectoryNodeType.ConditionalOr:
                    builder.Append('|');
                    break;
            }

            foreach (DirectoryExpression expression in _expressions)
            {
                // Each child is wrapped here. A child that renders empty is skipped.
                string childQuery = expression.ToQueryString();
                if (string.IsNullOrEmpty(childQuery))
                {
                    continue;
                }

                builder.Append($"({childQuery})");
            }

            return builder.ToString();
        }
    }
}
