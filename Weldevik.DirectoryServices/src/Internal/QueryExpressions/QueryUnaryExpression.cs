/*
 * Wraps one query expression under a Not node and renders it as a negated filter body, passing
 * optimization through to the operand.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Weldevik.DirectoryServices.Internal.QueryExpressions
{
    [SuppressMessage("Microsoft.Usage", "CA2236:CallBaseClassMethodsOnISerializableTypes")]
    internal class QueryUnaryExpression : QueryExpression
    {
        private readonly QueryExpression _operand;

        public QueryUnaryExpression(QueryExpressionNodeType nodeType, QueryExpression operand)
            : base(nodeType)
        {
            _operand = operand;
        }

        public override Type ExpressionType
        {
            get { return typeof(bool); }
        }

        public override string ToQueryString()
        {
            // Only Not renders: an operand "a=1" gives "!(a=1)", and any other node type gives an
            // empty string.
            return NodeType == QueryExpressionNodeType.Not
                ? "!(" + _operand.ToQueryString() + ")"
                : string.Empty;
        }

        protected override void PerformOptimization()
        {
            _operand.Optimize();
        }
    }
}
