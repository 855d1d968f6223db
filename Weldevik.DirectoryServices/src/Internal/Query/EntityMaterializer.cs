/*
 * Turns directory search results into entity objects for one mapped type. GetItems creates one
 * entity per result and fills its members. It then returns that entity, swaps in an already
 * tracked instance, or passes it through a compiled projection. Materialize instead writes the
 * first result into an entity the caller already holds. Both use FillEntityMembers, where each
 * member's value manager converts and assigns the values matched by property name.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Linq.Expressions;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Internal;

namespace Weldevik.DirectoryServices.Internal.Query {
	internal class EntityMaterializer {
		private readonly DirectoryContext _directoryContext;
		private readonly DirectoryMetaType _metaType;
		private readonly IList<SearchResult> _resultCollection;
		private readonly LambdaExpression? _projectionExpression;
		private readonly bool _trackEntities;

		public EntityMaterializer(
			DirectoryContext directoryContext,
			DirectoryMetaType metaType,
			IList<SearchResult> resultCollection,
			LambdaExpression? projectionExpression,
			bool trackEntities
		) {
			_directoryContext = directoryContext;
			_resultCollection = resultCollection;
			_metaType = metaType;
			_projectionExpression = projectionExpression;
			_trackEntities = trackEntities;
		}

		public IEnumerable<object> GetItems() {
			// GetItems is an iterator, so this compile and every step below run only when the
			// caller starts enumerating, and again for each new enumeration.
			var projectionFunction = _projectionExpression?.Compile();
			bool returnEntireEntity = projectionFunction == null;
			var resultEntityType = _metaType.Type;

			// The cache lasts for this call only, so a property name that appears on many results
			// is matched to members once.
			var dataMembersByPropertyName = new Dictionary<string, List<DirectoryMetaMember>>(StringComparer.OrdinalIgnoreCase);

			foreach(SearchResult searchResult in _resultCollection) {
				// Skips null entries, such as the one added when a single-result search found
				// nothing.
				if(searchResult == null!)
					continue;

				var propertyCollection = searchResult.Properties;
				IDirectoryEntity directoryEntity = (IDirectoryEntity)Activation.CreateInstance(resultEntityType);
				directoryEntity.Path = searchResult.Path;

				FillEntityMembers(directoryEntity, propertyCollection, dataMembersByPropertyName);

				if(returnEntireEntity) {
					if(_trackEntities && _directoryContext.Configuration.IsObjectTrackingEnabled) {
						// When the tracker already holds a matching entity, that instance is
						// returned and the freshly filled one is dropped; otherwise the new one is
						// registered for updates.
						var entity = _directoryContext.ChangeTracker.GetTrackedEntity(directoryEntity);
						if(entity != null)
							yield return entity;
						else {
							_directoryContext.ChangeTracker.AddForUpdate(directoryEntity);
							yield return directoryEntity;
						}
					}
					else
						yield return directoryEntity;
				}
				else {
					object projectedEntity = projectionFunction!.DynamicInvoke(directoryEntity)!;
					var directoryProjectedEntity = projectedEntity as IDirectoryEntity;
					if(directoryProjectedEntity != null)
						directoryProjectedEntity.Path = searchResult.Path;

					yield return projectedEntity;
				}
			}
		}

		public void Materialize(IDirectoryEntity entity) {
			if(_resultCollection.Count > 0) {
				var propertyCollection = _resultCollection[0].Properties;
				var dataMembersByPropertyName = new Dictionary<string, List<DirectoryMetaMember>>(StringComparer.OrdinalIgnoreCase);
				FillEntityMembers(entity, propertyCollection, dataMembersByPropertyName);
			}
		}

		private void FillEntityMembers(IDirectoryEntity entity, ResultPropertyCollection propertyCollection, Dictionary<string, List<DirectoryMetaMember>> cachedDataMembersByPropertyName) {
			if(propertyCollection.PropertyNames != null && propertyCollection.PropertyNames.Count > 0) {
				foreach(string propertyName in propertyCollection.PropertyNames) {
					if(!cachedDataMembersByPropertyName.TryGetValue(propertyName, out List<DirectoryMetaMember>? dataMembers)) {
						string name = propertyName;
						// Several members may share one mapped name, and a name with no member
						// gets an empty list that is cached as well, so unmatched properties are
						// skipped without rescanning.
						dataMembers = _metaType.Members.Where(item => string.Equals(item.MappedName, name, StringComparison.CurrentCultureIgnoreCase)).ToList();

						cachedDataMembersByPropertyName.Add(propertyName, dataMembers);
					}

					var values = propertyCollection[propertyName];
					foreach(DirectoryMetaMember dataMember in dataMembers)
						dataMember.ValueManager.SetEntityMemberValueFromPropertyCollection(_directoryContext, entity, values);
				}
			}
		}
	}
}
