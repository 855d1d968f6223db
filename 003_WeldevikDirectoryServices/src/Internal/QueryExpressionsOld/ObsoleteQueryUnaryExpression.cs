using System;
using System.Diagnostics.CodeAnalysis;

namespace Weldevik.DirectoryServices.Internal.QueryExpressionsOld
{
    [SuppressMessage("Microsoft.Usage", "CA2236:CallBaseClassMethodsOnISerializableTypes")]
    internal class ObsoleteQueryUnaryExpression : ObsoleteQueryExpression
    {
        private readonly ObsoleteQueryExpression _operand;

        public ObsoleteQueryUnaryExpression(ObsoleteQueryExpressionNodeType nodeType, ObsoleteQueryExpression operand)
            : base(nodeType)
        {
            _operand = operand;
        }

        public override Type ExpressionType
        {
            get { return typeof(bool); }
        }

        /// <summary>
        /// Only Not renders; any other unary node type yields an empty string. The operand is
        /// wrapped so that the outer layer can add the remaining parentheses.
        /// </summary>
        public override string ToQueryString()
        {
            return NodeType == ObsoleteQueryExpressionNodeType.Not
                ? "!(" + _operand.ToQueryString() + ")"
                : string.Empty;
        }

        /// <summary>
        /// Optimization passes through to the operand, because this node has nothing of its own to
        /// optimize.
        /// </summary>
        protected override void PerformOptimization()
        {
            _operand.Optimize();
        }
    }
}
