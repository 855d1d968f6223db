using System.Linq.Expressions;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions.Query
{
    /// <summary>
    /// Holds only its visitor.
    /// </summary>
    internal class QueryableMethodProcessor<TEntity, TResult> : BasePredicateProcessor<TEntity, TResult>
    {
        public QueryableMethodProcessor(DirectoryExpressionVisitor<TEntity, TResult> visitor) : base(visitor)
        {
        }
    }
}
