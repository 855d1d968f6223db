using System.Linq.Expressions;
using Weldevik.DirectoryServices.Internal.Diagnostics;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions.Query
{
    /// <summary>
    /// Folds Queryable calls whose arguments are all known while the query is translated into one
    /// constant pushed on the stack.
    /// </summary>
    internal class QueryableMethodProcessor<TEntity, TResult> : BasePredicateProcessor<TEntity, TResult>
    {
        public QueryableMethodProcessor(DirectoryExpressionVisitor<TEntity, TResult> visitor) : base(visitor)
        {
        }

        public Expression Execute(MethodCallExpression node)
        {
            // A call whose arguments are all known is run now and pushed as one constant.
            if (node.TryEvaluateArguments(out var arguments))
            {
                Push(DirectoryExpression.MakeConstant(QueryContext, node.Method.Invoke(null, [.. arguments])));

                return node;
            }

            throw Errors.NotSupported_Method(node);
        }
    }
}
