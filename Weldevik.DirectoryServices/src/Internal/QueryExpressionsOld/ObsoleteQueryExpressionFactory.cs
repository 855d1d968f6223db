/*
 * Builds nodes of the older query expression tree, with one static method per node kind that fixes
 * the node type and passes the operands to the constructor. Conditional nodes take any number of
 * children as a params array, and comparisons take a left and a right operand. MatchingRule leaves
 * the node type to the caller. Constant can infer the expression type from the value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.QueryExpressionsOld
{
    internal static class ObsoleteQueryExpressionFactory
    {
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static ObsoleteQueryConditionalExpression ConditionalAnd(params ObsoleteQueryExpression[] expressions)
        {
            return new ObsoleteQueryConditionalExpression(ObsoleteQueryExpressionNodeType.ConditionalAnd, expressions);
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static ObsoleteQueryConditionalExpression ConditionalOr(params ObsoleteQueryExpression[] expressions)
        {
            return new ObsoleteQueryConditionalExpression(ObsoleteQueryExpressionNodeType.ConditionalOr, expressions);
        }

        public static ObsoleteQueryLogicalExpression Equal(ObsoleteQueryExpression left, ObsoleteQueryExpression right)
        {
            return new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.Equal, left, right);
        }

        public static ObsoleteQueryLogicalExpression NotEqual(ObsoleteQueryExpression left, ObsoleteQueryExpression right)
        {
            return new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.NotEqual, left, right);
        }

        public static ObsoleteQueryLogicalExpression GreaterThan(ObsoleteQueryExpression left, ObsoleteQueryExpression right)
        {
            return new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.GreaterThan, left, right);
        }

        public static ObsoleteQueryLogicalExpression GreaterThanOrEqual(ObsoleteQueryExpression left, ObsoleteQueryExpression right)
        {
            return new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.GreaterThanOrEqual, left, right);
        }

        public static ObsoleteQueryLogicalExpression LessThan(ObsoleteQueryExpression left, ObsoleteQueryExpression right)
        {
            return new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.LessThan, left, right);
        }

        public static ObsoleteQueryLogicalExpression LessThanOrEqual(ObsoleteQueryExpression left, ObsoleteQueryExpression right)
        {
            return new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.LessThanOrEqual, left, right);
        }

        public static ObsoleteQueryUnaryExpression Not(ObsoleteQueryExpression operand)
        {
            return new ObsoleteQueryUnaryExpression(ObsoleteQueryExpressionNodeType.Not, operand);
        }

        public static ObsoleteQueryConstantExpression Constant(object value)
        {
            // A null value has no runtime type, so it is given typeof(object). Otherwise the
            // value's own runtime type is used, for example int for 5.
            return Constant(value != null ? value.GetType() : typeof(object), value);
        }

        public static ObsoleteQueryConstantExpression Constant(Type expressionType, object value)
        {
            return new ObsoleteQueryConstantExpression(ObsoleteQueryExpressionNodeType.Constant, expressionType, value);
        }

        /// <summary>
        /// The literal text is stored as given, with the declared type, and
        /// ObsoleteQueryLiteralExpression renders it unchanged.
        /// </summary>
        public static ObsoleteQueryLiteralExpression Literal(Type expressionType, string literal)
        {
            return new ObsoleteQueryLiteralExpression(ObsoleteQueryExpressionNodeType.Literal, expressionType, literal);
        }

        public static ObsoleteQueryMetaDataMemberExpression MetaMember(DirectoryMetaMember metaMember)
        {
            return new ObsoleteQueryMetaDataMemberExpression(ObsoleteQueryExpressionNodeType.MetaMember, metaMember);
        }

        /// <summary>
        /// Unlike the other factory methods, this one takes the node type from the caller instead
        /// of fixing it here.
        /// </summary>
        public static ObsoleteQueryMatchingRuleExpression MatchingRule(ObsoleteQueryExpressionNodeType nodeType, ObsoleteQueryExpression left, ObsoleteQueryExpression right)
        {
            return new ObsoleteQueryMatchingRuleExpression(nodeType, left, right);
        }
    }
}
