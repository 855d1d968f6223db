/*
 * Runs LINQ queries against a directory through System.DirectoryServices and turns the search
 * results into entity objects. DirectoryDataSource is the root queryable. Each LINQ operator
 * yields a DirectoryDataQueryProvider that wraps the larger tree, and enumerating either one hands
 * the tree to LoadHelper.Execute. Execute translates the tree into filter, size limit, sort and
 * property settings, searches under the context path, and lets an EntityMaterializer build
 * entities, then projects them or consults the change tracker. LoadHelper also reloads one entity
 * by a base-scope search on its path, and OrderByVisitor maps an ordering lambda to a sort option.
 */
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;

namespace Weldevik.DirectoryServices.Internal.QueryOld
{
    /// <summary>
    /// Every composed query is one of these. Its fields are readonly, so each operator creates a
    /// new instance, and nothing caches results: each enumeration runs a fresh directory search.
    /// </summary>
    internal class DirectoryDataQueryProvider<T>
        : IQueryProvider,
        IOrderedQueryable<T>,
        IDirectoryQueryProvider
    {
        private readonly DirectoryContext _context;
        private readonly Expression _queryExpression;

        public DirectoryDataQueryProvider(
            DirectoryContext context,
            Expression queryExpression)
        {
            _context = context;
            _queryExpression = queryExpression;
        }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public Expression Expression
        {
            get { return _queryExpression; }
        }

        public IQueryProvider Provider
        {
            get { return this; }
        }

        public IQueryable<TResult> CreateQuery<TResult>(Expression expression)
        {
            Type interfaceType = typeof(IQueryable<TResult>);

            // Rejects trees whose type cannot be used as IQueryable<TResult>, so the new
            // provider's element type matches what the expression yields.
            if (!interfaceType.IsAssignableFrom(expression.Type))
            {
                throw Errors.QueryableTypeNotCompatibleToExpressionType(interfaceType, expression.Type);
            }

            return new DirectoryDataQueryProvider<TResult>(_context, expression);
        }

        public IQueryable CreateQuery(Expression expression)
        {
            // The element type is unknown at compile time here, so it is read from the
            // expression's type, and the generic provider is built by reflection with the same
            // context.
            Type elementType = Weldevik.DirectoryServices.Internal.Utils.TypeHelper.GetElementType(expression.Type);
            Type interfaceType = typeof(IQueryable<>).MakeGenericType(elementType);

            if (!interfaceType.IsAssignableFrom(expression.Type))
            {
                throw Errors.QueryableTypeNotCompatibleToExpressionType(interfaceType, expression.Type);
            }

            return (IQueryable)Activation.CreateInstance(
                typeof(DirectoryDataQueryProvider<>).MakeGenericType(elementType),
                _context,
                expression);
        }

        /// <summary>
        /// Passes true for executeSubquery, so results from this overload are neither registered
        /// with nor replaced by the change tracker.
        /// </summary>
        public object Execute()
        {
            return LoadHelper.Execute(_context, _queryExpression, true);
        }

        public object Execute(Expression expression)
        {
            return LoadHelper.Execute(_context, expression);
        }

        public TElement Execute<TElement>(Expression expression)
        {
            return (TElement)LoadHelper.Execute(_context, expression);
        }

        /// <summary>
        /// Each enumeration runs the whole query again through LoadHelper; the cast assumes Execute
        /// returned a sequence of T.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return ((IEnumerable<T>)LoadHelper.Execute(_context, _queryExpression)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)LoadHelper.Execute(_context, _queryExpression)).GetEnumerator();
        }
    }

    /// <summary>
    /// The root of a query: it carries the metadata type of the entity set, and its constant node
    /// is the leaf that every expression tree grows from.
    /// </summary>
    internal class DirectoryDataSource<T>
        : IQueryable<T>,
        IQueryProvider,
        IDirectoryQueryable
    {
        private readonly DirectoryContext _context;
        private readonly DirectoryMetaType _metaType;

        public DirectoryDataSource(
            DirectoryContext context,
            DirectoryMetaType metaType)
        {
            _context = context;
            _metaType = metaType;
        }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public Expression Expression
        {
            // Each read builds a new constant node wrapping this instance.
            get { return Expression.Constant(this); }
        }

        public IQueryProvider Provider
        {
            get { return this; }
        }

        public DirectoryMetaType MetaType
        {
            get { return _metaType; }
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            Type interfaceType = typeof(IQueryable<TElement>);

            if (!interfaceType.IsAssignableFrom(expression.Type))
            {
                throw Errors.QueryableTypeNotCompatibleToExpressionType(interfaceType, expression.Type);
            }

            // Composed queries are handed to DirectoryDataQueryProvider, so only the bare root
            // stays a DirectoryDataSource.
            return new DirectoryDataQueryProvider<TElement>(_context, expression);
        }

        public IQueryable CreateQuery(Expression expression)
        {
            Type elementType = Weldevik.DirectoryServices.Internal.Utils.TypeHelper.GetElementType(expression.Type);
            Type interfaceType = typeof(IQueryable<>).MakeGenericType(elementType);

            if (!interfaceType.IsAssignableFrom(expression.Type))
            {
                throw Errors.QueryableTypeNotCompatibleToExpressionType(interfaceType, expression.Type);
            }

            return (IQueryable)Activation.CreateInstance(
                typeof(DirectoryDataQueryProvider<>).MakeGenericType(elementType),
                _context,
                expression);
        }

        public TResult Execute<TResult>(Expression expression)
        {
            return (TResult)LoadHelper.Execute(_context, expression);
        }

        public object Execute(Expression expression)
        {
            return LoadHelper.Execute(_context, expression);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerating the bare source runs a query with no operators; executeSubquery is left
            // false, so entity tracking is on.
            return ((IEnumerable<T>)LoadHelper.Execute(_context, Expression.Constant(this))).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal class EntityMaterializer
    {
        private readonly DirectoryContext _directoryContext;
        private readonly DirectoryMetaType _metaType;
        private readonly IList<SearchResult> _resultCollection;
        private readonly LambdaExpression _projectionExpression;
        private readonly bool _trackEntities;

        public EntityMaterializer(
            DirectoryContext directoryContext,
            DirectoryMetaType metaType,
            IList<SearchResult> resultCollection,
            LambdaExpression projectionExpression,
            bool trackEntities)
        {
            _directoryContext = directoryContext;
            _resultCollection = resultCollection;
            _metaType = metaType;
            _projectionExpression = projectionExpression;
            _trackEntities = trackEntities;
        }

        // Synchronous query execution.
        public IEnumerable<object> GetItems()
        {
            // Without a projection the whole entity is returned. The delegate is compiled once per
            // GetItems call, not once per result.
            Delegate projectionFunction = _projectionExpression?.Compile();

            bool returnEntireEntity = projectionFunction is null;

            var resultEntityType = _metaType.Type;

            // Caches the meta members for each attribute name across all results of this
            // enumeration, so each name is looked up only once.
            var dataMembersByPropertyName = new Dictionary<string, List<DirectoryMetaMember>>(StringComparer.OrdinalIgnoreCase);

            // Items are produced lazily: nothing is created until the caller enumerates, and null
            // search results are skipped.
            foreach (var item in _resultCollection)
            {
                if (item is not null)
                {
                    var propertyCollection = item.Properties;
                    // The entity is always created and filled, even when a projection is used,
                    // because the projection takes the entity as its input.
                    var entity = (IDirectoryEntity)Activation.CreateInstance(resultEntityType);
                    entity.Path = item.Path;

                    FillEntityMembers(entity, propertyCollection, dataMembersByPropertyName);

                    if (returnEntireEntity)
                    {
                        // Tracking needs both the caller's flag and the context setting; subquery
                        // execution passes false.
                        if (_trackEntities && _directoryContext.Configuration.IsObjectTrackingEnabled)
                        {
                            // If the tracker returns an instance for this entity, that instance is
                            // yielded instead of the new one; otherwise the new entity is
                            // registered for update and yielded.
                            object trackedEntity = _directoryContext.ChangeTracker.GetTrackedEntity(entity);

                            if (trackedEntity is not null)
                            {
                                yield return trackedEntity;
                            }
                            else
                            {
                                _directoryContext.ChangeTracker.AddForUpdate(entity);
                                yield return entity;
                            }
                        }
                        else
                        {
                            yield return entity;
                        }
                    }
                    else if (projectionFunction is not null)
                    {
                        // The delegate takes the filled entity. A null result produces no item, so
                        // a projected sequence can be shorter than the search results.
                        var projectedEntities = projectionFunction.DynamicInvoke(entity);

                        if (projectedEntities is not null)
                        {
                            // A projection that returns a directory entity gets the path of the
                            // search result it came from.
                            if (projectedEntities is IDirectoryEntity de)
                            {
                                de.Path = item.Path;
                            }
                            yield return projectedEntities;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills an existing entity from the first search result only. With no results, or a null
        /// first result, the entity is left unchanged.
        /// </summary>
        public void Materialize(IDirectoryEntity entity)
        {
            if (_resultCollection.Count > 0)
            {
                var item = _resultCollection[0];

                if (item is not null)
                {
                    var propertyCollection = item.Properties;
                    var dataMembersByPropertyName = new Dictionary<string, List<DirectoryMetaMember>>(StringComparer.OrdinalIgnoreCase);
                    FillEntityMembers(entity, propertyCollection, dataMembersByPropertyName);
                }
            }
        }

        private void FillEntityMembers(
            IDirectoryEntity entity,
            ResultPropertyCollection propertyCollection,
            Dictionary<string, List<DirectoryMetaMember>> cachedDataMembersByPropertyName)
        {
            if (propertyCollection.PropertyNames.Count > 0)
            {
                foreach (string propertyName in propertyCollection.PropertyNames)
                {
                    // Names are cached under an ordinal case-insensitive key, but members are
                    // matched with a current-culture case-insensitive comparison. A name with no
                    // mapped member caches an empty list, so that attribute is then ignored.
                    if (!cachedDataMembersByPropertyName.TryGetValue(
                        propertyName, out var dataMembers))
                    {
                        string tempPropertyName = propertyName;

                        dataMembers = _metaType.Members
                            .Where(item => string.Equals(item.MappedName, tempPropertyName, StringComparison.CurrentCultureIgnoreCase))
                            .ToList();
                        cachedDataMembersByPropertyName.Add(propertyName, dataMembers);
                    }

                    var propertyValues = propertyCollection[propertyName];

                    // Several members may map to one attribute, and each receives the same value
                    // collection.
                    foreach (var metaMember in dataMembers)
                    {
                        metaMember.ValueManager.SetEntityMemberValueFromPropertyCollection(_directoryContext, entity, propertyValues);
                    }
                }
            }
        }
    }


    internal static class LoadHelper
    {
        /// <summary>
        /// executeSubquery changes only the log label and whether entities are tracked; translation
        /// is the same either way.
        /// </summary>
        public static object Execute(DirectoryContext context, Expression query,
            bool executeSubquery = false)
        {
            DirectoryLogger log = context.Logger;
            Stopwatch watch = log.WriteStartOperation(executeSubquery ? "Execute Subquery" : "Execute Query");

            bool trackEntities = !executeSubquery;
            // When SearchAllProperties is set, PropertiesToLoad stays empty, and DirectorySearcher
            // then returns all properties.
            bool loadOnlyReturnedPropertiesFromServer = !context.Configuration.SearchAllProperties;

            try
            {
                using (var parent = DirectoryHelper.CreateDirectoryEntry(context.Path, context.Credential))
                {
                    using (var searcher = DirectoryHelper.CreateDirectorySearcher(context, parent, 0))
                    {
                        var translator = new QueryTranslator(query);
                        // Translation happens inside the try, so a translation error still passes
                        // through the finally that logs the end of the operation.
                        QueryTranslationResult translatorResult = translator.Execute();

                        searcher.Filter = translatorResult.QueryString;
                        searcher.SizeLimit = translatorResult.SizeLimit;

                        // Sort is only set when the translation produced one; otherwise the
                        // searcher keeps its default.
                        if (translatorResult.SortOption is not null)
                        {
                            searcher.Sort = translatorResult.SortOption;
                        }

                        // An empty property list is also left alone, since adding nothing keeps
                        // the load-all default.
                        if (loadOnlyReturnedPropertiesFromServer && translatorResult.PropertiesToLoad.Length > 0)
                        {
                            searcher.PropertiesToLoad.AddRange(translatorResult.PropertiesToLoad);
                        }

                        // Cache and page size change the searcher's settings only when the context
                        // supplies values.
                        if (context.CacheResults.HasValue)
                        {
                            searcher.CacheResults = context.CacheResults.Value;
                        }

                        if (context.PageSize.HasValue)
                        {
                            searcher.PageSize = context.PageSize.Value;
                        }

                        log.WriteInfo(searcher, loadOnlyReturnedPropertiesFromServer);

                        var resultCollection = new List<SearchResult>();

                        // A size limit of 1 uses FindOne, which returns null when nothing matches;
                        // GetItems skips null results either way.
                        if (translatorResult.SizeLimit == 1)
                        {
                            var searchResult2 = searcher.FindOne();

                            resultCollection.AddIfNotNull(searchResult2);
                        }
                        else
                        {
                            // AddRange drains the iterator here, so the result collection is
                            // disposed before materialization starts.
                            resultCollection.AddRange(SafeFindAll(searcher));
                        }

                        log.WriteLine($"Number of loaded objects: " + resultCollection.Count.ToString());

                        // The list's element type follows the projection body, so x => x.Name
                        // gives List<string>, otherwise the entity type; an item of another type
                        // makes IList.Add throw.
                        Type returnType = translatorResult.ProjectionExpression == null
                            ? translatorResult.MetaType.Type
                            : translatorResult.ProjectionExpression.Body.Type;

                        var entityMaterializer = new EntityMaterializer(
                            context,
                            translatorResult.MetaType,
                            resultCollection,
                            translatorResult.ProjectionExpression,
                            trackEntities);

                        var returnList = (IList)Activation.CreateInstance(typeof(List<>).MakeGenericType(returnType));

                        // Materialization runs inside the using blocks, while the directory entry
                        // and the searcher are still open.
                        foreach (var item in entityMaterializer.GetItems())
                        {
                            returnList.Add(item);
                        }

                        // The loaded list passes through the translator's method processor, and
                        // that return value is the query result.
                        return translatorResult.MethodProcessor.InvokeMethods(returnList);
                    }
                }
            }
            catch (COMException ex)
            {
                // COM errors from the directory are logged and rethrown unchanged; other
                // exceptions pass through without this log entry.
                log.WriteInfo(ex);
                throw;
            }
            finally
            {
                // Runs on success and on failure, closing the timing started by
                // WriteStartOperation.
                log.WriteEndOperation(watch);
            }
        }

        public static void Reload(DirectoryContext context, IDirectoryEntity entity, DirectoryMetaType metaType)
        {
            // A null member list adds nothing to PropertiesToLoad, so every attribute is reloaded.
            PerformReload(context, entity, metaType, null);
        }

        public static void SyncOnInsert(DirectoryContext context, IDirectoryEntity entity, DirectoryMetaType metaType)
        {
            // Insert and update syncs load only the metadata's auto-sync members; if that set is
            // empty, nothing is added and all properties are loaded.
            PerformReload(context, entity, metaType, metaType.AutoSyncOnInsertMembers);
        }

        public static void SyncOnUpdate(DirectoryContext context, IDirectoryEntity entity, DirectoryMetaType metaType)
        {
            PerformReload(context, entity, metaType, metaType.AutoSyncOnUpdateMembers);
        }

        private static void PerformReload(DirectoryContext context, IDirectoryEntity entity,
            DirectoryMetaType metaType, IEnumerable<DirectoryMetaMember>? membersToLoad)
        {
            string originalValue = entity.Path;
            var log = context.Logger;

            try
            {
                // An entity with no path, or whose entry no longer exists, is left unchanged; the
                // finally still runs and writes back the same path.
                if (originalValue is null || !DirectoryHelper.Exists(originalValue, context.Credential))
                {
                    return;
                }

                using (var parent = DirectoryHelper.CreateDirectoryEntry(originalValue, context.Credential))
                {
                    using (var searcher = DirectoryHelper.CreateDirectorySearcher(context, parent, 1))
                    {
                        // Base scope searches only the object at the entity's own path, so at most
                        // that one entry comes back.
                        searcher.SearchScope = SearchScope.Base;

                        if (membersToLoad is not null)
                        {
                            var properties = membersToLoad.ToArray();

                            if (properties.Length > 0)
                            {
                                // Names come from MappedName and are ordered case-insensitively,
                                // so sn, cn, Mail become cn, Mail, sn.
                                var allPropertiesSorted = properties
                                    .Select(x => x.MappedName)
                                    .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
                                    .ToArray();

                                // The members are listed only when logging is on, which avoids the
                                // ToText calls otherwise.
                                if (context.Configuration.IsLoggingEnabled)
                                {
                                    log.WriteLine("AutoSync Members:");

                                    foreach (var p in properties)
                                    {
                                        log.WriteLine("\t" + log.ToText(p));
                                    }
                                }

                                searcher.PropertiesToLoad.AddRange(allPropertiesSorted);
                            }
                        }

                        // ToArray drains the results and disposes them before materializing.
                        var searchResultCollection = SafeFindAll(searcher).ToArray();

                        var materializer = new EntityMaterializer(
                            context,
                            metaType,
                            searchResultCollection,
                            null,
                            true);

                        materializer.Materialize(entity);
                    }
                }
            }
            finally
            {
                // Restores the original path in every case, so member setters run by Materialize,
                // or a failed search, cannot leave the entity with another path.
                entity.Path = originalValue;
            }
        }

        /// <summary>
        /// The result collection is disposed when enumeration completes or the enumerator is
        /// disposed; a foreach over this does both.
        /// </summary>
        private static IEnumerable<SearchResult> SafeFindAll(DirectorySearcher searcher)
        {
            using (var results = searcher.FindAll())
            {
                foreach (SearchResult item in results)
                {
                    yield return item;
                }
            }
        }
    }

    /// <summary>
    /// Resolves one ordering key selector to a directory attribute name and pairs it with a sort
    /// direction.
    /// </summary>
    internal class OrderByVisitor
        : ExpressionVisitor
    {
        private readonly DirectoryMetaType _metaType;
        private readonly Expression _expression;
        private readonly System.DirectoryServices.SortDirection _sortDirection;

        private bool _visited = false;
        private string _mappedName;

        internal OrderByVisitor(DirectoryMetaType metaType, Expression expression,
            System.DirectoryServices.SortDirection sortDirection)
        {
            _metaType = metaType;
            _expression = expression;
            _sortDirection = sortDirection;
        }

        public void Execute()
        {
            // The tree is visited at most once, and a second Execute does nothing; if visiting
            // throws, the flag stays false.
            if (!_visited)
            {
                Visit(_expression);
                _visited = true;
            }
        }

        /// <summary>
        /// If Execute was never called, or it found no member, PropertyName is null.
        /// </summary>
        public SortOption GetSortOption()
        {
            return new SortOption()
            {
                PropertyName = _mappedName,
                Direction = _sortDirection
            };
        }

        protected override System.Linq.Expressions.Expression VisitMember(System.Linq.Expressions.MemberExpression node)
        {
            // Only members read straight off the lambda parameter are accepted. x => x.Name works,
            // while x => x.Manager.Name is rejected because its inner expression is another member
            // access.
            if (node.Expression is null || node.Expression.NodeType != ExpressionType.Parameter)
            {
                throw Errors.InvalidMember(node.Member);
            }

            // base.VisitMember is not called, so the visitor goes no deeper; when a body holds
            // several member reads, the last one visited sets the name.
            var metaMember = _metaType.GetMember(node.Member);

            if (metaMember == null)
            {
                throw Errors.UnmappedClassMember(node.Member);
            }

            _mappedName = metaMember.MappedName;

            return node;
        }
    }
}
