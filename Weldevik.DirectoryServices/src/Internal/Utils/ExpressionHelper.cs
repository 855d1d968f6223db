/*
 * Peels wrapper nodes off LINQ expression trees. SkipQuotes unwraps any depth of Quote nodes, such
 * as those around lambdas passed to Queryable methods, and SkipConvert unwraps nested Convert and
 * ConvertChecked casts.
 */
using System.Linq.Expressions;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal static class ExpressionHelper
{
    internal static Expression SkipQuotes(this Expression expression)
    {
        while (expression.NodeType == ExpressionType.Quote)
        {
            expression = ((UnaryExpression)expression).Operand;
        }
        return expression;
    }

    internal static Expression SkipConvert(Expression expression)
    {
        while ((expression.NodeType == ExpressionType.Convert) ||
               (expression.NodeType == ExpressionType.ConvertChecked))
        {
            expression = ((UnaryExpression)expression).Operand;
        }
        return expression;
    }
}
