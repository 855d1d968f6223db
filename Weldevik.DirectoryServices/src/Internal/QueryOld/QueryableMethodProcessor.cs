/*
 * Keeps the LINQ calls that the directory search itself cannot serve, stored in the order they
 * run. It reads the server size limit and sort order from them, then replays them over the
 * returned entries. Every public query method first collapses adjacent Skip and Take entries, once
 * after each batch of additions. Reading the sort marks a server-sorted ordering so that
 * InvokeMethods skips it, so GetSortOption has to be called before InvokeMethods for that to take
 * effect.
 */
using System;
using System.Collections.Generic;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Linq;
using System.DirectoryServices;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Collections;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.QueryOld
{
    internal class QueryableMethodProcessor
    {
        private readonly List<QueryableMethodInfo> _methods = new List<QueryableMethodInfo>();
        private readonly DirectoryMetaType _metaType;
        private bool _optimized;

        public QueryableMethodProcessor(DirectoryMetaType metaType)
        {
            _metaType = metaType;
        }

        public void Add(MethodInfo method, IEnumerable<object> args = null)
        {
            // Inserting at the front turns the outermost-first visiting order into execution
            // order, with the innermost call first.
            _methods.Insert(0, new QueryableMethodInfo(method, args));
            _optimized = false;
        }

        public bool HasScalarResult()
        {
            EnsureOptimized();
            // Checked only when nothing else is queued; Count after a Take, for example, gives two
            // entries and returns false.
            if (_methods.Count == 1)
            {
                var name = _methods[0].MethodName;
                return name == "Any" || name == "Count" || name == "LongCount";
            }
            return false;
        }

        public int GetSizeLimit()
        {
            EnsureOptimized();
            // Only the first queued call, the one applied first, can limit the search. For
            // source.Where(p).First() only First is queued, so the limit is 1, while OrderBy
            // followed by First gives no limit.
            var restrictingMethod = _methods.FirstOrDefault();
            if (restrictingMethod != null)
            {
                switch (restrictingMethod.MethodName)
                {
                    case "First":
                    case "FirstOrDefault":
                    case "Any":
                        // One entry decides First, FirstOrDefault and Any.
                        return 1;
                    case "Single":
                    case "SingleOrDefault":
                        // Two entries let the in-memory replay of Single and SingleOrDefault
                        // see a second match.
                        return 2;
                    case "Take":
                        if (restrictingMethod.Args.Length == 1)
                        {
                            return ((int)restrictingMethod.Args[0]);
                        }
                        break;
                }
            }
            return 0;
        }

        public SortOption GetSortOption()
        {
            EnsureOptimized();
            // Scans in execution order and stops at the first ordering whose key maps to a
            // directory member; orderings on unmapped keys stay for replay.
            foreach (var queryableMethodInfo in _methods)
            {
                var name = queryableMethodInfo.MethodName;
                if (name == "OrderBy" || name == "ThenBy" || name == "OrderByDescending" || name == "ThenByDescending")
                {
                    if (queryableMethodInfo.Args.Length == 1)
                    {
                        // Args[0] holds the key selector as an expression tree, the form
                        // EvaluateArguments produces for a quoted lambda.
                        var expression = queryableMethodInfo.Args[0] as Expression;
                        if (QueryHelper.GetMetaMember(_metaType, expression) != null)
                        {
                            // The server sorts this key, so the in-memory replay skips this call
                            // unless a ThenBy follows, which needs the ordering replayed first.
                            queryableMethodInfo.SupressInvocation = !_methods.Skip(_methods.IndexOf(queryableMethodInfo) + 1)
                                .Any(x => x.MethodName.StartsWith("ThenBy"));
                            var sortDirection = name.EndsWith("Descending") ? SortDirection.Descending : SortDirection.Ascending;
                            var visitor = new OrderByVisitor(_metaType, expression, sortDirection);
                            visitor.Execute();
                            return visitor.GetSortOption();
                        }
                    }
                }
            }
            return null;
        }

        public object InvokeMethods(IEnumerable instance)
        {
            EnsureOptimized();
            var methods = _methods.Where(x => !x.SupressInvocation).ToList();
            if (methods.Count > 0)
            {
                // Replay starts from the entries as an in-memory IQueryable, and each step's
                // result becomes the source of the next, so the returned object may be a sequence
                // or a scalar such as a count.
                object sourceQueryable = instance.AsQueryable();
                foreach (var queryableMethodInfo in methods)
                {
                    try
                    {
                        var allArgs = new List<object> { sourceQueryable };
                        allArgs.AddRange(queryableMethodInfo.Args);
                        // Each stored method is a static Queryable method, so it is invoked with
                        // no target and the source placed before its saved arguments.
                        sourceQueryable = queryableMethodInfo.Method.Invoke(null, allArgs.ToArray());
                    }
                    catch (TargetInvocationException ex)
                    {
                        // Unwrapping reflection's wrapper lets callers see the operator's own
                        // exception, such as the InvalidOperationException that Single raises when
                        // there are two entries.
                        throw ex.InnerException ?? ex;
                    }
                }
                return sourceQueryable;
            }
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
            // Merges neighbouring calls of the same kind: Skip(2) then Skip(3) becomes Skip(5),
            // and Take(10) then Take(3) becomes Take(3). The index is not advanced after a merge,
            // so a run of three such calls collapses into one.
            var i = 0;
            while (i < _methods.Count)
            {
                if (i < _methods.Count - 1)
                {
                    var a = _methods[i];
                    var b = _methods[i + 1];
                    if (a.MethodName == "Skip" && a.EqualsNameAndArgumentCount(b))
                    {
                        a.Args[0] = (int)a.Args[0] + (int)b.Args[0];
                        _methods.RemoveAt(i + 1);
                        continue;
                    }
                    if (a.MethodName == "Take" && a.EqualsNameAndArgumentCount(b))
                    {
                        a.Args[0] = Math.Min((int)a.Args[0], (int)b.Args[0]);
                        _methods.RemoveAt(i + 1);
                        continue;
                    }
                }
                i++;
            }
        }
        /// <summary>
        /// One queued call: its generic method and the arguments evaluated at translation time,
        /// copied into a new array so that merges never touch the caller's list.
        /// </summary>
        internal class QueryableMethodInfo
        {
            public QueryableMethodInfo(MethodInfo method, IEnumerable<object> args = null)
            {
                Method = method;
                var argList = new List<object>();
                if (args != null)
                {
                    argList.AddRange(args);
                }
                Args = argList.ToArray();
            }

            public MethodInfo Method { get; }

            public string MethodName => Method.Name;

            public object[] Args { get; }

            /// <summary>
            /// Set by GetSortOption when the server already applies this ordering.
            /// </summary>
            public bool SupressInvocation { get; set; }

            public bool EqualsNameAndArgumentCount(QueryableMethodInfo other)
            {
                return MethodName == other.MethodName && Args.Length == other.Args.Length;
            }

            public override string ToString()
            {
                return MethodName;
            }
        }
    }
}
