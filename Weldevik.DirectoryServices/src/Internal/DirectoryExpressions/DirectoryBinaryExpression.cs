/*
 * Represents a two-operand comparison or bit test in the directory expression tree and renders it
 * as the body of an LDAP filter item. Operands are rendered first through their own ToQueryString,
 * and the node type picks the operator text. The caller adds the outer parentheses, as
 * DirectoryConditionalExpression does for each child. Negate builds a new node for the opposite
 * comparison over the same operand objects. Equality and hashing compare node type, result type
 * and both operands, so two separately built trees compare equal when their structure matches.
 */
using System;
using Weldevik.DirectoryServices.Internal.Query;
using Weldevik.Runtime;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions
{
    internal class DirectoryBinaryExpression : DirectoryExpression
    {
        /// <summary>
        /// Result type reported by ExpressionType. It takes part in equality and hashing and is
        /// carried unchanged into negated nodes.
        /// </summary>
        private readonly Type _expressionType;
        private readonly DirectoryExpression _left;
        private readonly DirectoryExpression _right;

        public DirectoryBinaryExpression(QueryContext queryContext, DirectoryNodeType nodeType, Type expressionType, DirectoryExpression left, DirectoryExpression right)
            : base(queryContext, nodeType)
        {
            _expressionType = expressionType;
            _left = left;
            _right = right;
        }

        public override Type ExpressionType
        {
            get { return _expressionType; }
        }

        public override bool RequiresParentheses
        {
            get { return true; }
        }

        public DirectoryExpression Left
        {
            get { return _left; }
        }

        public DirectoryExpression Right
        {
            get { return _right; }
        }

        /// <summary>
        /// Returns a new node for the logical opposite and keeps the operand order: a &gt;= b
        /// becomes a &lt; b, and a &lt; b becomes a &gt;= b. Node types outside the six
        /// comparisons, such as the bit tests, return this same instance.
        /// </summary>
        public DirectoryBinaryExpression Negate()
        {
            DirectoryBinaryExpression result;

            switch (NodeType)
            {
                case DirectoryNodeType.Equal:
                    result = new DirectoryBinaryExpression(QueryContext, DirectoryNodeType.NotEqual, _expressionType, _left, _right);
                    break;

                case DirectoryNodeType.NotEqual:
                    result = new DirectoryBinaryExpression(QueryContext, DirectoryNodeType.Equal, _expressionType, _left, _right);
                    break;

                case DirectoryNodeType.GreaterThanOrEqual:
                    result = new DirectoryBinaryExpression(QueryContext, DirectoryNodeType.LessThan, _expressionType, _left, _right);
                    break;

                case DirectoryNodeType.LessThanOrEqual:
                    result = new DirectoryBinaryExpression(QueryContext, DirectoryNodeType.GreaterThan, _expressionType, _left, _right);
                    break;

                case DirectoryNodeType.GreaterThan:
                    result = new DirectoryBinaryExpression(QueryContext, DirectoryNodeType.LessThanOrEqual, _expressionType, _left, _right);
                    break;

                case DirectoryNodeType.LessThan:
                    result = new DirectoryBinaryExpression(QueryContext, DirectoryNodeType.GreaterThanOrEqual, _expressionType, _left, _right);
                    break;

                default:
                    result = this;
                    break;
            }

            return result;
        }

        protected override bool EqualsCore(DirectoryExpression obj)
        {
            DirectoryBinaryExpression other = obj as DirectoryBinaryExpression;
            if (other == null)
            {
                return false;
            }

            return NodeType == other.NodeType && _expressionType == other._expressionType && object.Equals(_left, other._left) && object.Equals(_right, other._right);
        }

        protected override int GetHashCodeCore()
        {
            return RuntimeServices.CreateHashCode(NodeType, _expressionType, _left, _right);
        }

        protected override string GetQueryString()
        {
            string left = Left.ToQueryString();
            string right = Right.ToQueryString();

            // When both operands render empty there is nothing to compare, so the node renders as
            // an empty string.
            if (!string.IsNullOrEmpty(left) || !string.IsNullOrEmpty(right))
            {
                switch (NodeType)
                {
                    case DirectoryNodeType.Equal:
                        // An empty right side, as a null constant gives, turns equality into
                        // absence of the attribute: left "mail" gives "!(mail=*)". NotEqual below
                        // gives presence instead, "mail=*".
                        return string.IsNullOrEmpty(right) ? "!(" + left + "=*)" : left + "=" + right;

                    case DirectoryNodeType.NotEqual:
                        return string.IsNullOrEmpty(right) ? left + "=*" : $"!({left}={right})";

                    case DirectoryNodeType.GreaterThanOrEqual:
                        return left + ">=" + right;

                    case DirectoryNodeType.LessThanOrEqual:
                        return left + "<=" + right;

                    case DirectoryNodeType.GreaterThan:
                        // A strict comparison is written as non-strict and not equal: left "n" and
                        // right "5" give "&(n>=5)(!(n=5))".
                        return $"&({left}>={right})(!({left}={right}))";

                    case DirectoryNodeType.LessThan:
                        return $"&({left}<={right})(!({left}={right}))";

                    case DirectoryNodeType.BitwiseAnd:
                        // Extensible match using the same rule strings that
                        // QueryMatchingRuleExpression uses for MatchingRuleAnd and MatchingRuleOr.
                        // Left "flags" and right "2" give "flags:<rule>:=2".
                        string rule1 = "1.2.840.113556.1.4.803";
                        return $"{left}:{rule1}:={right}";

                    case DirectoryNodeType.BitwiseOr:
                        string rule2 = "1.2.840.113556.1.4.804";
                        return $"{left}:{rule2}:={right}";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Delegates to both operands. Negate shares these same operand objects with the node it
        /// builds.
        /// </summary>
        protected override void PerformOptimization()
        {
            _left.Optimize();
            _right.Optimize();
        }
    }
}
