/*
 * Translates a LINQ query expression in two steps. It first finds the directory type the query
 * starts from, then runs a QueryVisitor over the whole expression and packages what the visitor
 * gathered into a QueryTranslationResult.
 */
using Weldevik.DirectoryServices.Internal.Diagnostics;
using System.Linq.Expressions;

namespace Weldevik.DirectoryServices.Internal.QueryOld
{
    internal class QueryTranslator
    {
        private readonly Expression _query;

        public QueryTranslator(Expression query)
        {
            _query = query;
        }

        public QueryTranslationResult Execute()
        {
            var metaType = GetSourceMetaType(_query);
            var queryVisitor = new QueryVisitor(_query, metaType);
            queryVisitor.Execute();
            return new QueryTranslationResult(metaType, queryVisitor);
        }

        private static Directoryservices.Internal.Metadata.DirectoryMetaType GetSourceMetaType(Expression query)
        {
            var constantExpression = default(ConstantExpression);
            var methodCallExpression = query as MethodCallExpression;
            if (methodCallExpression == null)
            {
                constantExpression = query as ConstantExpression;
            }
            else
            {
                // Follows the source argument inward through nested calls; for
                // source.Where(p).Take(5) it moves from Take to Where, whose first argument is the
                // constant source.
                while (methodCallExpression != null && methodCallExpression.Arguments[0] is MethodCallExpression)
                {
                    methodCallExpression = methodCallExpression.Arguments[0] as MethodCallExpression;
                }
                if (methodCallExpression != null)
                {
                    constantExpression = methodCallExpression.Arguments[0] as ConstantExpression;
                }
            }
            // The root has to be a constant holding an IDirectoryQueryable; anything else, such as
            // a plain collection, ends in an invalid query error.
            var query1 = constantExpression?.Value as IDirectoryQueryable;
            if (query1 != null)
            {
                return query1.MetaType;
            }
            throw Errors.InvalidQueryExpression();
        }
    }
}
