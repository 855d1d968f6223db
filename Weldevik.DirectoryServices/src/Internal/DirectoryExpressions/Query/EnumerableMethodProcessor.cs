/*
 * Evaluates the aggregate calls Average, Count, LongCount, Max, Min and Sum in memory when all
 * their arguments can be computed, and pushes the result as a constant node. Other methods, and
 * aggregates whose arguments cannot be computed, raise NotSupported.
 */
using System.Linq.Expressions;
using Weldevik.DirectoryServices.Internal.Diagnostics;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions.Query
{
    internal class EnumerableMethodProcessor<TEntity, TResult> : BasePredicateProcessor<TEntity, TResult>
    {
        public EnumerableMethodProcessor(DirectoryExpressionVisitor<TEntity, TResult> visitor) : base(visitor)
        {
        }

        public Expression Execute(MethodCallExpression node)
        {
            var methodName = node.Method.Name;

            if (methodName == "Average" ||
                methodName == "Count" ||
                methodName == "LongCount" ||
                methodName == "Max" ||
                methodName == "Min" ||
                methodName == "Sum")
            {
                return TryEvaluate(node);
            }

            throw Errors.NotSupported_Method(node);
        }

        private Expression TryEvaluate(MethodCallExpression node)
        {
            if (node.TryEvaluateArguments(out var arguments))
            {
                // The call uses a null target because these Enumerable methods are static. For
                // example, Count over a captured three-element list pushes a constant 3.
                var value = node.Method.Invoke(null, [.. arguments]);

                Push(DirectoryExpression.MakeConstant(QueryContext, value));

                return node;
            }

            throw Errors.NotSupported_Method(node);
        }
    }
}
