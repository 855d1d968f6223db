using System;
using System.Diagnostics.CodeAnalysis;

namespace Weldevik.DirectoryServices.Internal.QueryExpressionsOld
{
    /// <summary>
    /// Comparison node. The text it renders has no outer parentheses; the enclosing node adds them.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2236:CallBaseClassMethodsOnISerializableTypes")]
    internal class ObsoleteQueryLogicalExpression : ObsoleteQueryBinaryExpression
    {
        public ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType nodeType, ObsoleteQueryExpression left, ObsoleteQueryExpression right)
            : base(nodeType, left, right)
        {
        }

        public override Type ExpressionType
        {
            get { return typeof(bool); }
        }

        /// <summary>
        /// Returns the logical complement of the comparison with the operands kept in place, so
        /// &gt;= becomes &lt;, and &gt; becomes &lt;=. Any other node type returns this same
        /// instance.
        /// </summary>
        public ObsoleteQueryLogicalExpression Negate()
        {
            ObsoleteQueryLogicalExpression result;

            switch (NodeType)
            {
                case ObsoleteQueryExpressionNodeType.Equal:
                    result = new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.NotEqual, Left, Right);
                    break;

                case ObsoleteQueryExpressionNodeType.NotEqual:
                    result = new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.Equal, Left, Right);
                    break;

                case ObsoleteQueryExpressionNodeType.GreaterThanOrEqual:
                    result = new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.LessThan, Left, Right);
                    break;

                case ObsoleteQueryExpressionNodeType.LessThanOrEqual:
                    result = new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.GreaterThan, Left, Right);
                    break;

                case ObsoleteQueryExpressionNodeType.GreaterThan:
                    result = new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.LessThanOrEqual, Left, Right);
                    break;

                case ObsoleteQueryExpressionNodeType.LessThan:
                    result = new ObsoleteQueryLogicalExpression(ObsoleteQueryExpressionNodeType.GreaterThanOrEqual, Left, Right);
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

            // If both sides render empty, the result is empty, which lets the enclosing node drop
            // this term.
            if (!string.IsNullOrEmpty(left) || !string.IsNullOrEmpty(right))
            {
                switch (NodeType)
                {
                    case ObsoleteQueryExpressionNodeType.Equal:
                        // An empty right side means a null or empty value: equality then means the
                        // attribute is absent, for example "!(mail=*)".
                        return string.IsNullOrEmpty(right) ? "!(" + left + "=*)" : left + "=" + right;

                    case ObsoleteQueryExpressionNodeType.NotEqual:
                        // Inequality with a null or empty value means the attribute is present,
                        // for example "mail=*".
                        return string.IsNullOrEmpty(right) ? left + "=*" : $"!({left}={right})";

                    case ObsoleteQueryExpressionNodeType.GreaterThanOrEqual:
                        return left + ">=" + right;

                    case ObsoleteQueryExpressionNodeType.LessThanOrEqual:
                        return left + "<=" + right;

                    case ObsoleteQueryExpressionNodeType.GreaterThan:
                        // The filter grammar has no strict greater-than, so it is built as >=
                        // combined with not-equal, for example x > 5 becomes "&(x>=5)(!(x=5))".
                        return $"&({left}>={right})(!({left}={right}))";

                    case ObsoleteQueryExpressionNodeType.LessThan:
                        // Strict less-than is built the same way from <= combined with not-equal.
                        return $"&({left}<={right})(!({left}={right}))";
                }
            }

            return string.Empty;
        }
    }
}
