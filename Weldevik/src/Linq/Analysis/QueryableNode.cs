/*
 * Holds the root of a query as its element type, a settable expression node and an ordered list of
 * method nodes. Format writes "Query<T>()" and then each chained call on its own line.
 */
using System.Linq;

namespace Weldevik.Linq.Analysis;

internal class QueryableNode : ExpressionObject {

    private readonly Type _elementType;
    private ExpressionNode _expression;
    private readonly List<QueryableMethodNode> _queryChain = [];

    public QueryableNode(IQueryable queryable) {
        _elementType = queryable.ElementType;
    }

    public Type ElementType => _elementType;

    public ExpressionNode Expression { 
        get => _expression; 
        set => _expression = value;
    }

    public List<QueryableMethodNode> QueryChain => _queryChain;

    protected override void Format(ExpressionFormatInfo info) {
        info.Text("Query<").Value(_elementType).Text(">()");
        foreach (QueryableMethodNode queryableMethodNode in _queryChain) {
            // The level is raised before and lowered after each call, so every chained call is
            // indented one level and none go deeper.
            info.NewLine().IncreaseLevel().Indent().Text(".").Value(queryableMethodNode)
                .DecreaseLevel();
        }
    }
}
