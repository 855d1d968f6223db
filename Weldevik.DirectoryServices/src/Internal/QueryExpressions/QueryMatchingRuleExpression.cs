/*
 * Renders a bit test between two query expressions as an LDAP extensible match of the form
 * left:rule:=right, choosing the rule string by node type.
 */
using System;
using Weldevik.DirectoryServices.Internal.Diagnostics;

namespace Weldevik.DirectoryServices.Internal.QueryExpressions
{
    internal class QueryMatchingRuleExpression : QueryBinaryExpression
    {
        public QueryMatchingRuleExpression(QueryExpressionNodeType nodeType, QueryExpression left, QueryExpression right)
            : base(nodeType, left, right)
        {
        }

        public override Type ExpressionType
        {
            get { return typeof(bool); }
        }

        public override string ToQueryString()
        {
            string left = Left.ToQueryString();
            string right = Right.ToQueryString();
            string rule;

            switch (NodeType)
            {
                case QueryExpressionNodeType.MatchingRuleAnd:
                    // MatchingRuleAnd matches when all the bits in the right operand are set.
                    rule = "1.2.840.113556.1.4.803";
                    break;

                case QueryExpressionNodeType.MatchingRuleOr:
                    // MatchingRuleOr matches when any bit in the right operand is set.
                    rule = "1.2.840.113556.1.4.804";
                    break;

                default:
                    // Node types other than the two matching rules produce no filter text at all.
                    return string.Empty;
            }

            // Operand text is used as rendered, even when empty: left "flags" and right "4" under
            // MatchingRuleAnd give "flags:1.2.840.113556.1.4.803:=4".
            return $"{left}:{rule}:={right}";
        }
    }
}
