/*
 * Turns raw directory search results into entity objects for a query. GetItems is a lazy iterator.
 * For each non-null result it picks the concrete entity type from the entry's objectClass values,
 * creates an instance and copies its attributes into the mapped members. It then returns either
 * the entity, going through the change tracker when tracking is on, or the output of the query's
 * projection. Two dictionaries built per enumeration cache the chosen type per directory class and
 * the matching members per attribute name, so repeated rows skip the metadata scans. Materialize
 * uses the same member filling to load the first result into an existing entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Linq.Expressions;

using Weldevik.DirectoryServices.Linq;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.Internal;

namespace Weldevik.DirectoryServices.Internal.Query
{
    internal class ObjectMaterializer
    {
        private readonly DirectoryContext _directoryContext;
        private readonly DirectoryMetaType _metaType;
        private readonly IList<SearchResult> _resultCollection;
        /// <summary>
        /// Optional select lambda; when null, whole entities are returned.
        /// </summary>
        private readonly LambdaExpression _projectionExpression;
        private readonly bool _trackEntities;


        public ObjectMaterializer(DirectoryContext directoryContext, DirectoryMetaType metaType, IList<SearchResult> resultCollection, LambdaExpression projectionExpression, bool trackEntities)
        {
            _directoryContext = directoryContext;
            _resultCollection = resultCollection;
            _metaType = metaType;
            _projectionExpression = projectionExpression;
            _trackEntities = trackEntities;
        }

        public IEnumerable<object> GetItems()
        {
            // The body is an iterator, so this compile and the caches below run at the first
            // MoveNext and again for every new enumeration.
            Delegate projectionFunction = _projectionExpression?.Compile();

            bool returnEntireEntity = projectionFunction == null;

            // Shared by all rows of this enumeration; keys ignore case, so attribute names that
            // differ only in case hit one entry.
            Dictionary<string, List<DirectoryMetaMember>> dataMembersByPropertyName = new(StringComparer.OrdinalIgnoreCase);

            Dictionary<string, Type> entityTypesByDirectoryClassName = new(StringComparer.OrdinalIgnoreCase);

            foreach (SearchResult item in _resultCollection)
            {
                if (item == null)
                    continue;

                ResultPropertyCollection propertyCollection = item.Properties;
                // The type comes from the entry's own objectClass, so a query for a base type can
                // yield derived entity types.
                IDirectoryEntity entity = (IDirectoryEntity)Activation.CreateInstance(GetEntityType(entityTypesByDirectoryClassName, propertyCollection));
                entity.Path = item.Path;

                FillEntityMembers(entity, propertyCollection, dataMembersByPropertyName);

                if (returnEntireEntity)
                {
                    // Tracking needs both the per-query flag and the context setting; if either is
                    // off, entities go out untracked.
                    if (_trackEntities && _directoryContext.Configuration.IsObjectTrackingEnabled)
                    {
                        // When the tracker already holds an instance for this entity, that
                        // instance is returned and the freshly filled one is dropped, so callers
                        // keep one object per directory entry.
                        object trackedEntity = _directoryContext.ChangeTracker.GetTrackedEntity(entity);

                        if (trackedEntity != null)
                        {
                            yield return trackedEntity;
                        }
                        else
                        {
                            // First sighting: the new entity is registered with the tracker for
                            // update before it is handed out.
                            _directoryContext.ChangeTracker.AddForUpdate(entity);

                            yield return entity;
                        }

                    }
                    else
                    {
                        yield return entity;
                    }
                }
                else
                {
                    // DynamicInvoke passes the full entity to the projection; projected results
                    // never go through the tracker.
                    object result = projectionFunction.DynamicInvoke(entity);

                    // A projection that returns an entity gets the entry's path copied onto it.
                    if (result is IDirectoryEntity resultEntity)
                        resultEntity.Path = item.Path;

                    yield return result;
                }
            }
        }

        /// <summary>
        /// Loads only the first result into the caller's entity; with no results the entity is left
        /// untouched.
        /// </summary>
        public void Materialize(IDirectoryEntity entity)
        {
            if (_resultCollection.Count > 0)
            {
                ResultPropertyCollection propertyCollection = _resultCollection[0].Properties;

                Dictionary<string, List<DirectoryMetaMember>> dataMembersByPropertyName = new(StringComparer.OrdinalIgnoreCase);

                FillEntityMembers(entity, propertyCollection, dataMembersByPropertyName);
            }
        }


        private Type GetEntityType(Dictionary<string, Type> entityTypesByDirectoryClassName, ResultPropertyCollection propertyCollection)
        {
            if (propertyCollection.Contains("objectClass"))
            {
                // Takes the last objectClass value as the entry's most specific class; for example
                // top, person, user gives user.
                string objectClassName = propertyCollection["objectClass"].Cast<string>().LastOrDefault();

                if (objectClassName != null)
                {
                    // Cached decisions, fallbacks included, are reused for later entries of the
                    // same class.
                    if (entityTypesByDirectoryClassName.TryGetValue(objectClassName, out Type entityType))
                        return entityType;

                    DirectoryMetaType metaType = _directoryContext.MetaModel.GetMetaTypeByMappedName(objectClassName);

                    if (metaType != null)
                    {
                        Type type = metaType.Type;

                        // The mapped type is used only when it can be instantiated and is the
                        // queried type or derives from it; otherwise the queried type is used.
                        if (!type.IsAbstract && _metaType.Type.IsAssignableFrom(type))
                            entityType = type;
                    }

                    if (entityType == null)
                        entityType = _metaType.Type;

                    entityTypesByDirectoryClassName.Add(objectClassName, entityType);

                    return entityType;
                }
            }

            // Entries without objectClass, or with an empty value list, get the queried type.
            return _metaType.Type;
        }

        private void FillEntityMembers(IDirectoryEntity entity, ResultPropertyCollection propertyCollection, Dictionary<string, List<DirectoryMetaMember>> cachedDataMembersByPropertyName)
        {
            // An entry that returns no attributes leaves the entity's members unset.
            if (propertyCollection.PropertyNames != null && propertyCollection.PropertyNames.Count > 0)
            {
                foreach (string propertyName in propertyCollection.PropertyNames)
                {
                    // Attribute names with no mapped member are cached as empty lists, so each is
                    // matched once and then skipped.
                    if (!cachedDataMembersByPropertyName.TryGetValue(propertyName, out List<DirectoryMetaMember> dataMembers))
                    {
                        string name = propertyName;

                        // Several members may map to the same attribute, and each of them is
                        // filled.
                        dataMembers = _metaType.Members.Where(item => string.Equals(item.MappedName, name, StringComparison.CurrentCultureIgnoreCase)).ToList();

                        cachedDataMembersByPropertyName.Add(propertyName, dataMembers);
                    }

                    ICollection values = propertyCollection[propertyName];

                    foreach (DirectoryMetaMember dataMember in dataMembers)
                        dataMember.ValueManager.SetEntityMemberValueFromPropertyCollection(_directoryContext, entity, values);
                }
            }
        }
    }
}
