/*
 * Holds a piece of ready-made filter text with a declared result type, and renders it exactly as
 * stored with no escaping, so the text must already be valid filter syntax.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Weldevik.DirectoryServices.Internal.QueryExpressionsOld
{
    [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "expressionType")]
    internal class ObsoleteQueryLiteralExpression : ObsoleteQueryExpression
    {
        private readonly Type _expressionType;
        private readonly string _literal;

        public ObsoleteQueryLiteralExpression(ObsoleteQueryExpressionNodeType nodeType, Type expressionType, string literal)
            : base(nodeType)
        {
            _expressionType = expressionType;
            _literal = literal;
        }

        public override Type ExpressionType
        {
            get { return _expressionType; }
        }

        public override string ToQueryString()
        {
            // A null literal is returned as null rather than as an empty string.
            return _literal;
        }
    }
}
