/*
 * Builds the pieces of a directory search from a LINQ expression. The filter starts as an
 * objectClass match on the type's mapped name, and the query expression a WhereVisitor builds from
 * each Where predicate is added to that same conditional AND. Every call that the filter or
 * projection cannot serve is queued on a QueryableMethodProcessor with its arguments already
 * evaluated. The walk begins at the outermost call and each Add puts its entry at the front, so
 * the queue ends up in the order the calls run. Execute has to run before any getter is read.
 */
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.QueryExpressionsOld;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.DirectoryServices.Internal.Diagnostics;

namespace Weldevik.DirectoryServices.Internal.QueryOld
{
    /// <summary>
    /// Walks a query from the outermost Queryable call inward, turning Where into filter text (but
    /// one over a Skip or Take) and queuing the rest for sort, limit or replay.
    /// </summary>
    internal class QueryVisitor : ExpressionVisitor
    {
        private readonly Expression _query;
        private readonly DirectoryMetaType _metaType;
        private readonly QueryableMethodProcessor _methodProcessor;
        private readonly ObsoleteQueryConditionalExpression _conditionalExpression;
        /// <summary>
        /// Guards Execute so that a second call does not queue the same methods and filters again.
        /// </summary>
        private bool _visited;
        private LambdaExpression _projectionExpression;
        /// <summary>
        /// Set by the first Select that reads mapped members; while it stays null, reads fall back
        /// to the full attribute set.
        /// </summary>
        private string[] _propertiesToLoad;

        public QueryVisitor(Expression query, DirectoryMetaType metaType)
        {
            _query = query;
            _metaType = metaType;
            _methodProcessor = new QueryableMethodProcessor(metaType);
            _conditionalExpression = CreateRootExpression();
        }

        public QueryableMethodProcessor MethodProcessor => _methodProcessor;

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
            _conditionalExpression.Optimize();
            return _conditionalExpression.ToQueryString();
        }

        public SortOption GetSortOption()
        {
            return _methodProcessor.GetSortOption();
        }

        public int GetSizeLimit()
        {
            var limit = _methodProcessor.GetSizeLimit();
            // A negative limit, for example from Take(-1), becomes 0, the same value returned when
            // no call restricts the count.
            return (limit > 0) ? limit : 0;
        }

        public LambdaExpression GetProjectionExpression()
        {
            return _projectionExpression;
        }

        public string[] GetPropertiesToLoad()
        {
            // When the only queued call is Any, Count or LongCount, the entries are only counted
            // or tested, so one attribute is enough.
            if (_methodProcessor.HasScalarResult())
            {
                return new[] { "adsPath" };
            }
            return _propertiesToLoad
                   ?? (_propertiesToLoad = new ProjectionVisitor(_metaType).PropertiesToLoad);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            var method = node.Method;
            var args = node.Arguments;
            var methodName = node.Method.Name;
            var methodParameters = method.GetParameters();
            var declaringType = method.DeclaringType;

            // Only Queryable operators are accepted; any other method reached along the call chain
            // throws.
            if (declaringType == null || declaringType != typeof (Queryable))
            {
                throw Errors.MethodOfSpecificTypeExpected(typeof (Queryable), method);
            }

            // For Queryable operators the first argument is the source sequence; visiting it after
            // this call is handled is what moves the walk inward.
            var expression = node.Arguments[0];
            switch (methodName)
            {
                case "Where":
                    {
                        // A condition over a Skip or Take filters only what they leave, so it is
                        // replayed in memory instead of joining the server filter.
                        if (IsPaged(expression))
                        {
                            _methodProcessor.Add(method, EvaluateArguments(node));
                        }
                        else
                        {
                            // A Where with no paging beneath it goes into the server filter and
                            // leaves nothing to replay.
                            ProcessWhere(args[1].SkipQuotes() as LambdaExpression);
                        }
                        break;
                    }
                case "Select":
                    {
                        ProcessSelect(node, args[1].SkipQuotes() as LambdaExpression);
                        break;
                    }
                case "OrderBy":
                case "OrderByDescending":
                    {
                        // The key selector is stored as an evaluated expression tree;
                        // GetSortOption later decides whether the server can sort on it.
                        _methodProcessor.Add(method, EvaluateArguments(node));
                        break;
                    }
                case "ThenBy":
                case "ThenByDescending":
                    {
                        // ThenBy is stored as itself so replay keeps the earlier ordering primary;
                        // the sort only looks at the first ordering, and replay applies them in order.
                        _methodProcessor.Add(method, EvaluateArguments(node));
                        break;
                    }
                case "Count":
                case "First":
                case "Single":
                case "Any":
                case "FirstOrDefault":
                case "Last":
                case "LastOrDefault":
                case "LongCount":
                case "SingleOrDefault":
                    {
                        // For Count(p), the predicate p joins the filter and the call is replaced
                        // by the parameterless Count<T>(source), whose type argument comes from
                        // the IQueryable<T> of the first parameter.
                        var predicate = GetPredicate(node, 1);
                        if (predicate != null && !IsPaged(expression))
                        {
                            ProcessWhere(predicate);
                            // The overload that takes only the source is picked by name and
                            // parameter count.
                            var m = declaringType.GetMethods()
                                .Where(x => x.Name == methodName)
                                .ToArray()
                                .First(x => x.GetParameters().Length == 1);
                            m = m.MakeGenericMethod(methodParameters[0].ParameterType.GetGenericArguments());
                            _methodProcessor.Add(m);
                        }
                        else
                        {
                            // With paging beneath it, the predicate must still see only the paged
                            // entries, so the whole call is replayed.
                            _methodProcessor.Add(method, EvaluateArguments(node));
                        }
                        break;
                    }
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
                    {
                        // These operators are left entirely to the in-memory replay.
                        _methodProcessor.Add(method, EvaluateArguments(node));
                        break;
                    }
                case "GroupBy":
                case "Join":
                case "GroupJoin":
                default:
                    {
                        // GroupBy, Join, GroupJoin and every operator not listed above are
                        // rejected.
                        throw Errors.InvalidMethod(method);
                    }
            }
            Visit(expression);
            return node;
        }

        /// <summary>
        /// Every search is restricted to entries whose objectClass equals the type's mapped name;
        /// Where conditions are later added to this AND.
        /// </summary>
        private ObsoleteQueryConditionalExpression CreateRootExpression()
        {
            var resourceType = _metaType.MappedName;
            var resourceExpression = ObsoleteQueryExpressionFactory.Equal(
                ObsoleteQueryExpressionFactory.Literal(typeof(string), "objectClass"),
                ObsoleteQueryExpressionFactory.Constant(resourceType));
            return ObsoleteQueryExpressionFactory.ConditionalAnd(resourceExpression);
        }

        private void ProcessWhere(LambdaExpression predicate)
        {
            var visitor = new WhereVisitor(_metaType, predicate);
            visitor.Execute();
            _conditionalExpression.Add(visitor.GetQueryExpression());
        }

        private void ProcessSelect(MethodCallExpression node, LambdaExpression predicate)
        {
            var visitor = new ProjectionVisitor(_metaType, predicate);
            // Only the first Select visited that reads mapped members, which is the outermost such
            // one, shapes the attributes to load; a later one, or one reading none, is replayed in
            // memory.
            if (visitor.HasMappedProperties && _propertiesToLoad == null)
            {
                _propertiesToLoad = visitor.PropertiesToLoad;
                _projectionExpression = visitor.ProjectionExpression;
            }
            else
            {
                _methodProcessor.Add(node.Method, EvaluateArguments(node));
            }
        }

        private static bool IsPaged(Expression source)
        {
            // Looks for Skip, Take, SkipWhile or TakeWhile among the inner calls.
            for (var call = source as MethodCallExpression; call != null; call = call.Arguments.FirstOrDefault() as MethodCallExpression)
            {
                if (call.Method.Name is "Skip" or "Take" or "SkipWhile" or "TakeWhile")
                {
                    return true;
                }
            }
            return false;
        }

        private static LambdaExpression GetPredicate(MethodCallExpression methodCallExpression, int argumentIndex)
        {
            if (methodCallExpression.Arguments.Count > argumentIndex)
            {
                // Only a one-parameter lambda counts as a predicate; for a call like First() with
                // no argument, the count check returns null.
                if (methodCallExpression.Arguments[argumentIndex].SkipQuotes() is LambdaExpression expression && expression.Parameters.Count == 1)
                {
                    return expression;
                }
            }
            return null;
        }

        private static IEnumerable<object> EvaluateArguments(MethodCallExpression methodCallExpression)
        {
            var args = new List<object>();
            for (var i = 1; i < methodCallExpression.Arguments.Count; i++)
            {
                // Compiling and invoking each argument turns a quoted lambda into its expression
                // tree and a captured value into the value itself, so replay can pass them
                // straight to the Queryable method.
                var value = Expression.Lambda(methodCallExpression.Arguments[i]).Compile().DynamicInvoke();
                if (value is IDirectoryQueryProvider queryProvider)
                {
                    // An argument that is itself a directory query, such as the second source of
                    // Union, is executed now so that replay receives its results.
                    value = queryProvider.Execute();
                }
                args.Add(value);
            }
            return args;
        }
    }
}
