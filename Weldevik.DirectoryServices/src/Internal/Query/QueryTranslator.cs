using System.Linq.Expressions;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.Query;

/// <summary>
///     Translates a LINQ query expression to a a LDAP query string and a QueryableMethodProcessor, that can invoke
///     LINQ methods dynamically at runtime to postprocess the query result
/// </summary>
internal class QueryTranslator
{
    private readonly Expression _queryExpression;

    public QueryTranslator(Expression queryExpression)
    {
        _queryExpression = queryExpression;
    }

    /// <summary>
    ///     Executes query translation process
    /// </summary>
    /// <returns>instance of QueryTranslationResult</returns>
    public QueryTranslationResult Execute()
    {
        // Throws before any visiting when the query does not start from a directory queryable.
        DirectoryMetaType metaType = GetSourceMetaType(_queryExpression);

        var queryVisitor = new QueryVisitor(_queryExpression, metaType);
        queryVisitor.Execute();

        return new QueryTranslationResult
        {
            MetaType = metaType,
            QueryString = queryVisitor.GetQueryString(),
            PropertiesToLoad = queryVisitor.GetPropertiesToLoad(),
            SizeLimit = queryVisitor.GetSizeLimit(),
            SortOption = queryVisitor.GetSortOption(),
            ProjectionExpression = queryVisitor.GetProjectionExpression(),
            MethodProcessor = queryVisitor.MethodProcessor
        };
    }

    /// <summary>
    ///     Gets IDirectoryQueryable within the query expression, based on the first method call.
    /// </summary>
    /// <param name="query">query expression</param>
    /// <returns>source IDirectoryQueryable</returns>
    private static DirectoryMetaType GetSourceMetaType(Expression query)
    {
        ConstantExpression? constantExpression = null;
        if (query is MethodCallExpression methodCallExpression)
        {
            // Follows first arguments down the call chain to the innermost call, whose first
            // argument should hold the source.
            while (methodCallExpression is not null &&
                   methodCallExpression.Arguments[0] is MethodCallExpression)
            {
                methodCallExpression = (methodCallExpression.Arguments[0] as MethodCallExpression)!;
            }

            if (methodCallExpression is not null)
            {
                constantExpression = methodCallExpression.Arguments[0] as ConstantExpression;
            }
        }
        else
        {
            // A bare source with no method calls is itself the constant.
            constantExpression = query as ConstantExpression;
        }

        if (constantExpression is not null)
        {
            if (constantExpression.Value is IDirectoryQueryable directoryQueryable)
            {
                return directoryQueryable.MetaType;
            }
        }

        throw Errors.InvalidQueryExpression();
    }
}
