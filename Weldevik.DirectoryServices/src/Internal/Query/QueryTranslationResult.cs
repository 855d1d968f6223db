/*
 * Holds everything query translation produces: meta type, LDAP filter string, attributes, size
 * limit, sort and the in-memory method steps.
 */
using System.DirectoryServices;
using System.Linq.Expressions;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.Query;

internal class QueryTranslationResult
{
    public DirectoryMetaType? MetaType { get; set; }

    public string? QueryString { get; set; }

    public string[]? PropertiesToLoad { get; set; }

    /// <summary>
    /// Zero stands for an unlimited search.
    /// </summary>
    public int SizeLimit { get; set; }

    public SortOption? SortOption { get; set; }

    public LambdaExpression? ProjectionExpression { get; set; }

    public QueryableMethodProcessor? MethodProcessor { get; set; }
}
