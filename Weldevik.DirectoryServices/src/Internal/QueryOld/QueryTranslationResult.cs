/*
 * Holds the outcome of a finished query walk: the filter text, attributes to load, size limit,
 * server sort and projection. It also carries the method processor that replays the remaining
 * calls in memory.
 */
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.QueryExpressionsOld;
using System.DirectoryServices;
using System.Linq.Expressions;

namespace Weldevik.DirectoryServices.Internal.QueryOld
{
    internal class QueryTranslationResult
    {
        public QueryTranslationResult(DirectoryMetaType metaType, QueryVisitor queryVisitor)
        {
            MetaType = metaType;
            QueryString = queryVisitor.GetQueryString();
            PropertiesToLoad = queryVisitor.GetPropertiesToLoad();
            SizeLimit = queryVisitor.GetSizeLimit();
            // Reading the sort option marks a server-sorted ordering so the processor skips it on
            // replay, so this has to happen before the processor's methods are invoked.
            SortOption = queryVisitor.GetSortOption();
            ProjectionExpression = queryVisitor.GetProjectionExpression();
            MethodProcessor = queryVisitor.MethodProcessor;
        }

        public DirectoryMetaType MetaType { get; }

        public string QueryString { get; }

        public string[] PropertiesToLoad { get; }

        public int SizeLimit { get; }

        public SortOption SortOption { get; }

        public LambdaExpression ProjectionExpression { get; }

        public QueryableMethodProcessor MethodProcessor { get; }
    }
}
