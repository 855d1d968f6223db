/*
 * Turns a LINQ query into an LDAP filter, a list of attributes to load and a list of calls to run
 * later in memory. Visiting starts at the outermost Queryable call and moves inward through the
 * first argument of each call. Where predicates, and the predicates of scalar calls, are added to
 * an AND filter that starts with objectClass equal to the type's mapped name. Select can narrow
 * the attributes to load, and the remaining calls are recorded in the QueryableMethodProcessor.
 * Execute must run before the getters read anything.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.QueryExpressions;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Query;

/// <summary>
///     Visits LINQ query expression and translates it into a LDAP query string and a QueryableMethodProcessor
/// </summary>
internal class QueryVisitor : ExpressionVisitor
{
    /// <summary>
    /// Root AND node. Every server-side predicate becomes a child of it.
    /// </summary>
    private readonly QueryConditionalExpression _conditionalExpression;

    private readonly DirectoryMetaType _metaType;
    private readonly Expression _query;

    /// <summary>
    /// Stops a second Execute from visiting again and adding the same conditions twice.
    /// </summary>
    private bool _visited;

    /// <summary>
    /// Set only by the first Select whose projection reads mapped members.
    /// </summary>
    private LambdaExpression? _projectionExpression;

    private string[]? _propertiesToLoad;

    public QueryVisitor(Expression query, DirectoryMetaType metaType)
    {
        _query = query;
        _metaType = metaType;
        MethodProcessor = new QueryableMethodProcessor(metaType);

        // Needs _metaType, so it comes after that assignment.
        _conditionalExpression = CreateRootExpression();
    }

    /// <summary>
    ///     Gets QueryableMethodProcessor containing queryable methods to be executed in-memory
    /// </summary>
    public QueryableMethodProcessor MethodProcessor { get; }

    public void Execute()
    {
        if (!_visited)
        {
            Visit(_query);
            _visited = true;
        }
    }

    public string GetQueryString()
    {
        // Optimize is applied to the shared tree each time, before it is rendered.
        _conditionalExpression.Optimize();

        return _conditionalExpression.ToQueryString();
    }

    public SortOption? GetSortOption()
    {
        return MethodProcessor.GetSortOption();
    }

    public int GetSizeLimit()
    {
        int fromMethodProcessor = MethodProcessor.GetSizeLimit();
        // A negative Take such as Take(-5) gives -5 here, which is turned into 0, the unlimited
        // value.
        if (fromMethodProcessor <= 0)
        {
            return 0;
        }

        return fromMethodProcessor;
    }

    public LambdaExpression? GetProjectionExpression()
    {
        return _projectionExpression;
    }

    public string[]? GetPropertiesToLoad()
    {
        // A lone Any, Count or LongCount only needs the matches counted, so one attribute is
        // enough.
        if (MethodProcessor.HasScalarResult())
        {
            return new[]
                { "adsPath" };
        }
        else
        {
            // Falls back to the full attribute set of the type, computed once and cached in the
            // same field that ProcessSelect fills.
            return _propertiesToLoad ?? (_propertiesToLoad = new ProjectionVisitor(_metaType).PropertiesToLoad);
        }
    }

    /// <summary>
    /// Each call is handled first and its source is visited afterwards, so outer calls reach the
    /// processor before inner ones. Any method not declared on Queryable, such as a custom
    /// extension, throws.
    /// </summary>
    protected override Expression VisitMethodCall(MethodCallExpression node)
    {
        MethodInfo method = node.Method;
        ReadOnlyCollection<Expression> arguments = node.Arguments;

        string methodName = node.Method.Name;
        ParameterInfo[] methodParameters = method.GetParameters();

        Type? declaringType = method.DeclaringType;
        if (declaringType != typeof(Queryable))
        {
            throw Errors.MethodOfSpecificTypeExpected(typeof(Queryable), method);
        }

        // It's assumed that the query source for these methods is always on the first argument
        Expression? sourceExpression = node.Arguments[0];

        switch (methodName)
        {
            case "Where":
                // A condition over a Skip or Take filters only what they leave, so it is replayed
                // in memory instead of joining the server filter.
                if (IsPaged(sourceExpression))
                {
                    MethodProcessor.Add(method, EvaluateArguments(node));
                }
                else
                {
                    ProcessWhere(arguments[1].SkipQuotes() as LambdaExpression);
                }

                break;
            case "Select":
                ProcessSelect(node, arguments[1].SkipQuotes() as LambdaExpression);
                break;
            case "OrderBy":
            case "OrderByDescending":
                // Recorded as-is; GetSortOption may later move the first mapped ordering to the
                // directory search.
                MethodProcessor.Add(method, EvaluateArguments(node));
                break;
            case "ThenBy":
            case "ThenByDescending":
                // OrderBy -> ThenBy -> OrderBy -> ThenBy...
                string newMethodName = methodName == "ThenBy" ? "OrderBy" : "OrderByDescending";

                // Picks the OrderBy overload with the same parameter count, 2 without a comparer
                // and 3 with one, and closes it over the same generic arguments.
                MethodInfo newMethod = declaringType
                    .GetMethods()
                    .First(x => x.Name == newMethodName && x.GetParameters().Length == methodParameters.Length);
                newMethod = newMethod.MakeGenericMethod(method.GetGenericArguments());

                MethodProcessor.Add(newMethod, EvaluateArguments(node));
                break;
            case "Count":
            case "First":
            case "Single":
            case "Any":
            case "FirstOrDefault":
            case "Last":
            case "LastOrDefault":
            case "LongCount":
            case "SingleOrDefault":
                // For example, First(x => x.Name == "a") adds the predicate to the filter and
                // records the parameterless First<T>. Over a paged source the whole call is
                // replayed in memory instead.
                LambdaExpression? predicate = GetPredicate(node, 1);
                if (predicate is not null && !IsPaged(sourceExpression))
                {
                    ProcessWhere(predicate);

                    MethodInfo scalarMethod = declaringType
                        .GetMethods()
                        .Where(x => x.Name == methodName)
                        .ToArray()
                        .First(x => x.GetParameters().Length == 1);

                    // The first parameter is IQueryable<T>, so its generic arguments give [T] for
                    // the parameterless overload.
                    scalarMethod = scalarMethod.MakeGenericMethod(methodParameters[0].ParameterType.GetGenericArguments());
                    MethodProcessor.Add(scalarMethod);
                }
                else
                {
                    MethodProcessor.Add(method, EvaluateArguments(node));
                }

                break;
            case "Union":
            case "Concat":
            case "Except":
            case "OfType":
            case "Average":
            case "Reverse":
            case "All":
            case "Max":
            case "Min":
            case "Sum":
            case "Zip":
            case "DefaultIfEmpty":
            case "Cast":
            case "Skip":
            case "Take":
            case "SequenceEqual":
            case "Aggregate":
            case "ElementAt":
            case "Intersect":
            case "SkipWhile":
            case "TakeWhile":
            case "AsQueryable":
            case "Contains":
            case "Distinct":
            case "ElementAtOrDefault":
            case "SelectMany":
                // These calls run only in memory over the search results, with their arguments
                // evaluated now.
                MethodProcessor.Add(method, EvaluateArguments(node));
                break;
            case "GroupBy":
            case "Join":
            case "GroupJoin":
                throw Errors.InvalidMethod(method);
            default:
                throw Errors.InvalidMethod(method);
        }

        // Recursion into the source comes after recording, so the chain is walked down to its root
        // constant.
        Visit(sourceExpression);
        return node;
    }

    /// <summary>
    ///     Creates a parent element that aggregates all child query expressions on the same level.
    /// </summary>
    /// <returns>root conditional expression of type AND</returns>
    private QueryConditionalExpression CreateRootExpression()
    {
        string? objectClassName = _metaType.MappedName;
        QueryLogicalExpression queryExpression = QueryExpressionFactory.Equal(
            QueryExpressionFactory.Literal(typeof(string), "objectClass"),
            QueryExpressionFactory.Constant(objectClassName)
        );

        // The objectClass condition is the only child until Where predicates are added.
        return QueryExpressionFactory.ConditionalAnd(queryExpression);
    }

    /// <summary>
    ///     Processes Where method call
    /// </summary>
    /// <param name="predicate">predicate for Where</param>
    private void ProcessWhere(LambdaExpression? predicate)
    {
        // Converts the predicate into a query expression that joins the root AND.
        var whereVisitor = new WhereVisitor(_metaType, predicate);
        whereVisitor.Execute();

        _conditionalExpression.Add(whereVisitor.GetQueryExpression());
    }

    /// <summary>
    ///     Processes Select method call
    /// </summary>
    /// <param name="node">Select method call expression</param>
    /// <param name="predicate">predicate for Select</param>
    private void ProcessSelect(MethodCallExpression node, LambdaExpression? predicate)
    {
        var projectionVisitor = new ProjectionVisitor(_metaType, predicate);
        // Only the first qualifying Select, which is the outermost one because visiting goes outer
        // to inner, decides the attributes. Later Selects, and projections that read no mapped
        // members, are replayed in memory.
        if (projectionVisitor.HasMappedProperties && _propertiesToLoad is null)
        {
            _propertiesToLoad = projectionVisitor.PropertiesToLoad;
            _projectionExpression = projectionVisitor.ProjectionExpression;
        }
        else
        {
            MethodProcessor.Add(node.Method, EvaluateArguments(node));
        }
    }

    /// <summary>
    /// For q.Take(5).Where(...), the Where source is the Take call, so this returns true. The walk
    /// ends when a first argument is no longer a method call.
    /// </summary>
    private static bool IsPaged(Expression source)
    {
        // Looks for Skip, Take, SkipWhile or TakeWhile among the inner calls.
        for (var call = source as MethodCallExpression; call is not null; call = call.Arguments.FirstOrDefault() as MethodCallExpression)
        {
            if (call.Method.Name is "Skip" or "Take" or "SkipWhile" or "TakeWhile")
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null when the call has no argument at that index, or when the lambda there takes
    /// more than one parameter.
    /// </summary>
    private static LambdaExpression? GetPredicate(MethodCallExpression methodCallExpression, int argumentIndex)
    {
        if (methodCallExpression.Arguments.Count > argumentIndex)
        {
            if (methodCallExpression.Arguments[argumentIndex].SkipQuotes() is LambdaExpression predicate &&
                predicate.Parameters.Count == 1)
            {
                return predicate;
            }
        }

        return null;
    }

    /// <summary>
    ///     Evaluates all arguments of a method call, except of the first one, which will always be the query source
    /// </summary>
    /// <param name="methodCallExpression">Method call expression to evaluate remaining arguments of</param>
    private static IEnumerable<object?> EvaluateArguments(MethodCallExpression methodCallExpression)
    {
        // Argument 0 is the query source and is skipped; the rest are evaluated now.
        var args = new List<object?>();
        for (var i = 1; i < methodCallExpression.Arguments.Count; i++)
        {
            // Each argument is compiled into a parameterless lambda and invoked. A quoted lambda
            // evaluates to its LambdaExpression, which is why later code checks Args for
            // Expression values.
            object? obj = Expression.Lambda(methodCallExpression.Arguments[i]).Compile().DynamicInvoke();
            // An argument that is itself a directory query, such as the other operand of Union, is
            // executed so its results can be passed on.
            if (obj is IDirectoryQueryProvider qp)
            {
                obj = qp.Execute();
            }

            args.Add(obj);
        }

        return args;
    }
}
