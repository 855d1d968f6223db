using System.Collections;
using System.DirectoryServices;
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.Query;

/// <summary>
///     Allows to postprocess result of DirectorySearch by applying LINQ methods using reflection
/// </summary>
internal class QueryableMethodProcessor
{
    private readonly List<QueryableMethodInfo> _methods = new();
    private readonly DirectoryMetaType _metaType;

    /// <summary>
    ///     Retains 'true' if queryable methods are already optimized, or not atm
    /// </summary>
    private bool _optimized;

    public QueryableMethodProcessor(DirectoryMetaType metaType)
    {
        _metaType = metaType;
    }

    /// <summary>
    ///     Remembers a method to invoke in the postprocessing step
    /// </summary>
    /// <param name="method">method to invoke</param>
    /// <param name="args">non query source arguments to the method</param>
    public void Add(MethodInfo method, IEnumerable<object>? args = null)
    {
        // Methods arrive outermost first while the visitor walks inward, so inserting at 0 keeps
        // call order, source-side first.
        _methods.Insert(0, new QueryableMethodInfo(method, args));
        // A new method may create a new adjacent Skip or Take pair, so merging must run again.
        _optimized = false;
    }

    /// <summary>
    ///     Determines if the query has scalar method as last method
    /// </summary>
    /// <returns>true is the query has scalar result method as last method</returns>
    public bool HasScalarResult()
    {
        EnsureOptimized();

        // Scalar only when the method is the sole one recorded; ordering or paging before Count
        // keeps full loading.
        if (_methods.Count == 1)
        {
            switch (_methods[0].MethodName)
            {
                case "Any":
                case "Count":
                case "LongCount":
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    ///     Gets size limit for directory search from the queryable methods
    /// </summary>
    /// <returns>Size limit of 0 indicates an unlimited query</returns>
    public int GetSizeLimit()
    {
        EnsureOptimized();

        QueryableMethodInfo? first = _methods.FirstOrDefault();
        if (first is not null)
        {
            switch (first.MethodName)
            {
                case "Take":
                    if (first.Args.Length == 1)
                    {
                        // The directory size limit is only taken from a Take that runs first on
                        // the raw results.
                        return (int)first.Args[0];
                    }

                    break;
                case "First":
                case "FirstOrDefault":
                case "Any":
                    // One result is enough for these, so the search stops after one entry.
                    return 1;
                case "Single":
                case "SingleOrDefault":
                    // Two results are enough for Single to detect a second match.
                    return 2;
            }
        }

        return 0;
    }

    /// <summary>
    ///     Gets sort option from queryable methods
    /// </summary>
    /// <returns>Sort option</returns>
    public SortOption? GetSortOption()
    {
        EnsureOptimized();

        foreach (QueryableMethodInfo method in _methods)
        {
            switch (method.MethodName)
            {
                case "OrderBy":
                case "ThenBy":
                case "OrderByDescending":
                case "ThenByDescending":
                    if (method.Args.Length == 1)
                    {
                        if (method.Args[0] is Expression expression)
                        {
                            DirectoryMetaMember? metaMember = QueryHelper.GetMetaMember(_metaType, expression);
                            if (metaMember is not null)
                            {
                                // The first mapped ordering moves to the directory and is not
                                // replayed in memory unless a ThenBy follows it; later orderings still run.
                                method.SupressInvocation = !_methods.Skip(_methods.IndexOf(method) + 1)
                                    .Any(x => x.MethodName.StartsWith("ThenBy"));

                                var direction = method.MethodName.EndsWith("Descending")
                                    ? SortDirection.Descending
                                    : SortDirection.Ascending;
                                var orderProcessor = new OrderByVisitor(_metaType, expression, direction);
                                orderProcessor.Execute();
                                return orderProcessor.GetSortOption();
                            }
                        }
                    }

                    break;
            }
        }

        return null;
    }

    /// <summary>
    ///     Invokes recorded queryable methods
    /// </summary>
    /// <param name="instance">target object to invoke methods on</param>
    /// <returns>return value of the last method</returns>
    public object InvokeMethods(IEnumerable instance)
    {
        EnsureOptimized();

        List<QueryableMethodInfo> methods = _methods.Where(x => !x.SupressInvocation).ToList();
        if (methods.Count > 0)
        {
            // AsQueryable lets the Queryable method infos recorded from the expression be invoked
            // over the in-memory results.
            object target = instance.AsQueryable();
            foreach (QueryableMethodInfo method in methods)
            {
                try
                {
                    var arguments = new List<object?>
                    {
                        target
                    };

                    if (method.Args is not null)
                    {
                        arguments.AddRange(method.Args);
                    }

                    // Each call receives the previous result as its source, so the last value is a
                    // sequence or a scalar.
                    target = method.Method.Invoke(null, arguments.ToArray())!;
                }
                catch (TargetInvocationException ex)
                {
                    // Rethrows the exception the LINQ method raised, so callers see it instead of
                    // the reflection wrapper.
                    throw ex.InnerException ?? ex;
                }
            }

            return target;
        }

        // With nothing to replay the raw results are returned unchanged.
        return instance;
    }

    private void EnsureOptimized()
    {
        if (!_optimized)
        {
            RemoveRedundantMethods();
            _optimized = true;
        }
    }

    private void RemoveRedundantMethods()
    {
        int i = 0;

        while (i < _methods.Count)
        {
            if (i < _methods.Count - 1)
            {
                QueryableMethodInfo current = _methods[i];
                QueryableMethodInfo next = _methods[i + 1];

                if (current.MethodName == "Skip" &&
                    current.EqualsNameAndArgumentCount(next))
                {
                    // Consecutive Skips add: Skip(2).Skip(3) becomes Skip(5).
                    current.Args[0] = (int)current.Args[0] + (int)next.Args[0];
                    _methods.RemoveAt(i + 1);
                    // Index stays so a third Skip or Take in a row merges too.
                    continue;
                }

                if (current.MethodName == "Take" &&
                    current.EqualsNameAndArgumentCount(next))
                {
                    // Consecutive Takes keep the smaller count: Take(10).Take(4) becomes Take(4).
                    current.Args[0] = Math.Min((int)current.Args[0], (int)next.Args[0]);
                    _methods.RemoveAt(i + 1);
                    continue;
                }
            }

            i++;
        }
    }

    internal class QueryableMethodInfo
    {
        public QueryableMethodInfo(MethodInfo method, IEnumerable<object>? args = null)
        {
            Method = method;
            // Args is copied to its own array so merging can overwrite entries in place.
            var list = new List<object>();
            if (args is not null)
            {
                list.AddRange(args);
            }

            Args = list.ToArray();
        }

        public MethodInfo Method { get; }

        public string MethodName => Method.Name;

        public object[] Args { get; }

        public bool SupressInvocation { get; set; }

        public bool EqualsNameAndArgumentCount(QueryableMethodInfo other)
        {
            return MethodName == other.MethodName &&
                   Args.Length == other.Args.Length;
        }

        public override string ToString()
        {
            return MethodName;
        }
    }
}
