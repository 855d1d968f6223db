/*
 * Abstract base for query nodes with two operands: it stores the left and right nodes, and
 * optimizing it optimizes both, each at most once.
 */
using System.Security.Principal;
using Weldevik.DirectoryServices.Internal.Utils;

namespace Weldevik.DirectoryServices.Internal.QueryExpressions;

internal abstract class QueryBinaryExpression : QueryExpression
{
    private readonly QueryExpression _left;
    private readonly QueryExpression _right;

    protected QueryBinaryExpression(
        QueryExpressionNodeType nodeType, QueryExpression left,
        QueryExpression right)
        : base(nodeType)
    {
        _left = left;
        _right = right;
    }

    public QueryExpression Left => _left;
    public QueryExpression Right => _right;

    /// <summary>
    /// Subclasses that override this must still optimize both operands.
    /// </summary>
    protected override void PerformOptimization()
    {
        _left.Optimize();
        _right.Optimize();
    }
}
