/*
 * Represents a single-operand node such as logical not, with a result type chosen by the caller.
 * It always reports that it needs parentheses, and optimizing it also optimizes its operand.
 */
using System;
using Weldevik.DirectoryServices.Internal.Query;
using Weldevik.Runtime;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions
{
    internal class DirectoryUnaryExpression : DirectoryExpression
    {
        private readonly Type _expressionType;
        private readonly DirectoryExpression _operand;

        public DirectoryUnaryExpression(QueryContext queryContext, DirectoryNodeType nodeType, Type expressionType, DirectoryExpression operand) : base(queryContext, nodeType)
        {
            _expressionType = expressionType;
            _operand = operand;
        }

        public override Type ExpressionType => _expressionType;

        public DirectoryExpression Operand => _operand;

        public override bool RequiresParentheses => true;

        /// <summary>
        /// Equal only when node type, result type and operand all match, with the operand compared
        /// through its own Equals; the hash mixes the same three values.
        /// </summary>
        protected override bool EqualsCore(DirectoryExpression? obj)
        {
            if (obj is not DirectoryUnaryExpression dd)
            {
                return false;
            }

            return NodeType == dd.NodeType &&
                   _expressionType == dd._expressionType &&
                   Equals(_operand, dd._operand);
        }

        protected override int GetHashCodeCore()
        {
            return RuntimeServices.CreateHashCode(NodeType, _expressionType, _operand);
        }

        /// <summary>
        /// For LogicalNot the operand is always wrapped, whatever it reports, so a member mapped to
        /// cn renders as !(cn).
        /// </summary>
        protected override string GetQueryString()
        {
            var queryString = NodeType == DirectoryNodeType.LogicalNot
                ? "!(" + _operand.ToQueryString() + ")"
                : string.Empty;

            return queryString;
        }

        protected override void PerformOptimization()
        {
            _operand.Optimize();
        }
    }
}
