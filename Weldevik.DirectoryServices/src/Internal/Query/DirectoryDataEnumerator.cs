/*
 * Runs one directory search lazily and yields each hit as a materialized TResult. The first
 * MoveNext builds a DirectoryEntry from the context path and credential, then a DirectorySearcher
 * over it configured from the context and query, and runs FindAll once; later calls only step an
 * index through those results. A DirectoryEntityMaterializer created on the first hit turns each
 * SearchResult into a value. The result collection, searcher and entry are released together when
 * MoveNext passes the end or on dispose, whichever comes first.
 */
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.DirectoryExpressions;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Weldevik.DirectoryServices.Internal.Query;

internal class DirectoryDataEnumerator<TEntity, TResult> : Finalizable, IEnumerator<TResult>
{
    private readonly DirectoryContext _context;
    private readonly QueryContext _queryContext;
    private readonly ConstructorInfo _constructor;
    private readonly int[] _constructorArgumentIndexes;
    private readonly IList<DirectoryExpression> _selectExpressions;
    private readonly System.Type _simpleType;
    private DirectoryEntityMaterializer<TEntity, TResult> _materializer;
    private TResult _current;
    private DirectoryEntry _directoryEntry;
    private DirectorySearcher _directorySearcher;
    private SearchResultCollection _searchResultCollection;
    /// <summary>
    /// Index into _searchResultCollection; EnsureInitialized sets it to -1 so the first MoveNext
    /// lands on 0.
    /// </summary>
    private int _currentIndex;
    private bool _initialized;
    /// <summary>
    /// Guards Cleanup so that reaching the end and a later Dispose release the search objects only
    /// once.
    /// </summary>
    private bool _cleanedUp;

    public DirectoryDataEnumerator(DirectoryContext context, QueryContext queryContext, ConstructorInfo constructor, int[] constructorArgumentIndexes, IList<DirectoryExpression> selectExpressions, System.Type simpleType)
    {
        _context = context;
        _queryContext = queryContext;
        _constructor = constructor;
        _constructorArgumentIndexes = constructorArgumentIndexes;
        _selectExpressions = selectExpressions;
        _simpleType = simpleType;
    }

    /// <summary>
    /// Holds the default value before the first successful MoveNext, and keeps the last hit after
    /// MoveNext returns false.
    /// </summary>
    public TResult Current
    {
        get
        {
            return _current;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (!IsDisposed)
        {
            Cleanup();
        }
        base.Dispose(disposing);
    }

    public bool MoveNext()
    {
        // Example with three results: the first call runs the search and moves the index from -1
        // to 0, calls two and three reach 1 and 2, and the fourth reaches 3, returns false and
        // releases the search objects.
        EnsureInitialized();
        _currentIndex++;
        bool result = _currentIndex < _searchResultCollection.Count;

        if (result)
        {
            SearchResult searchResult = _searchResultCollection[_currentIndex];

            // Created on the first hit, so an empty result never builds a materializer.
            if (_materializer == null)
            {
                _materializer = new DirectoryEntityMaterializer<TEntity, TResult>(_context, _constructor, _constructorArgumentIndexes, _selectExpressions, _simpleType);
            }
            _current = _materializer.Materialize(searchResult);
        }
        if (!result)
        {
            Cleanup();
        }
        return result;
    }

    private void Cleanup()
    {
        if (_cleanedUp)
        {
            return;
        }

        _searchResultCollection?.Dispose();
        _directorySearcher?.Dispose();
        _directoryEntry?.Dispose();
        _cleanedUp = true;
    }
    private void EnsureInitialized()
    {
        if (_initialized)
        {
            return;
        }

        // The searcher binds to the entry, and the search needs the configured searcher, so this
        // order is required.
        _directoryEntry = CreateDirectoryEntry();
        _directorySearcher = CreateDirectorySearcher();
        _searchResultCollection = PerformSearch();
        _currentIndex = -1;
        _initialized = true;
    }

    private DirectoryEntry CreateDirectoryEntry()
    {
        string path = _context.Path;
        Credential credential = _context.Credential;

        // A null credential, or one that reports IsEmpty, uses the path-only constructor, which
        // binds with the current security context.
        if (credential != null && !credential.IsEmpty)
        {
            return new DirectoryEntry(path, credential.UserName, credential.Password, credential.AuthenticationTypes);
        }
        else
        {
            return new DirectoryEntry(path);
        }
    }



    private DirectorySearcher CreateDirectorySearcher()
    {
        var searcher = new DirectorySearcher(_directoryEntry)
        {
            SearchScope = _context.Configuration.Scope,
            ClientTimeout = _context.Configuration.ClientTimeout,
            ServerTimeLimit = _context.Configuration.ServerTimeout,
            Filter = _queryContext.QueryString,
        };

        // CacheResults and PageSize are copied only when the context sets them; otherwise the
        // searcher keeps its own defaults.
        if (_context.CacheResults.HasValue)
        {
            searcher.CacheResults = _context.CacheResults.Value;
        }

        if (_context.PageSize.HasValue)
        {
            searcher.PageSize = _context.PageSize.Value;
        }

        // The searcher sorts by one property: the first key of "ORDER BY a DESC, b".
        if (!string.IsNullOrEmpty(_queryContext.OrderByString))
        {
            // Drops the 'ORDER BY ' prefix, keeps the text before the first ', ' and splits it on
            // spaces: 'ORDER BY sn DESC, cn' yields [sn, DESC], which sorts sn descending; 'ORDER
            // BY sn' yields [sn], which sorts ascending.
            string[] key = _queryContext.OrderByString.Substring("ORDER BY ".Length).Split(", ")[0].Split(' ');
            searcher.Sort = new SortOption { PropertyName = key[0], Direction = key.Length > 1 ? SortDirection.Descending : SortDirection.Ascending };
        }

        SetPropertiesToLoad(searcher);

        return searcher;
    }

    private void SetPropertiesToLoad(DirectorySearcher directorySearcher)
    {
        // PropertiesToLoad stays empty here, and an empty list makes the searcher return every
        // property.
        if (_context.Configuration.SearchAllProperties)
        {
            return;
        }

        // Whole-entity queries load each distinct mapped attribute of the meta type; when there is
        // no meta type, nothing is added.
        if (typeof(TEntity) == typeof(TResult))
        {
            var type = _context.MetaModel.GetMetaType(typeof(TEntity));
            if (type != null)
            {
                var propertiesToLoad = type.Members.Select(x => x.MappedName).Distinct().ToArray();
                directorySearcher.PropertiesToLoad.AddRange(propertiesToLoad);
            }

            return;
        }

        // Projections load only the attributes named by member expressions in the select list; any
        // other query shape ends in the InvalidOperationException.
        if (_selectExpressions != null && _selectExpressions.Count > 0)
        {
            var propertiesToLoad = _selectExpressions.OfType<DirectoryMetaMemberExpression>().Select(x => x.Member.MappedName).Distinct().ToArray();
            directorySearcher.PropertiesToLoad.AddRange(propertiesToLoad);
            return;
        }

        throw new InvalidOperationException();
    }

    private SearchResultCollection PerformSearch()
    {
        DirectoryLogger logger = _context.Logger;

        // The end of the operation is logged in finally, so it is written whether FindAll succeeds
        // or throws; COM errors are logged and rethrown unchanged.
        var stopwatch = logger.WriteStartOperation("Execute Query");
        logger.WriteInfo(_directorySearcher, !_context.Configuration.SearchAllProperties);
        try
        {
            var result = _directorySearcher.FindAll();
            logger.WriteLine("Number of loaded objects: " + result.Count);
            return result;
        }
        catch (COMException ex)
        {
            logger.WriteInfo(ex);
            throw;
        }
        finally
        {
            logger.WriteEndOperation(stopwatch);
        }
    }

    object IEnumerator.Current
    {
        get
        {
            return _current;
        }
    }

    void IEnumerator.Reset()
    {
    }
}
