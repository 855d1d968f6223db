#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.Metadata;

#endregion


namespace Weldevik.DirectoryServices.Internal.ChangeTracking
{
	/// <summary>
	/// Keeps one TrackedObject per entity, keyed by DirectoryEntityHelper equality, so two
	/// instances that compare equal share one tracking state.
	/// </summary>
	internal class ChangeTracker
	{
		#region Class DirectoryEntityEqualityComparer

		private class DirectoryEntityEqualityComparer : IEqualityComparer<IDirectoryEntity>, IEqualityComparer
		{
			#region IEqualityComparer<IDirectoryEntity> Members

			public bool Equals(IDirectoryEntity value1, IDirectoryEntity value2)
			{
				return DirectoryEntityHelper.Equals(value1, value2);
			}

			public int GetHashCode(IDirectoryEntity value)
			{
				return DirectoryEntityHelper.GetHashCode(value);
			}

			#endregion

			#region IEqualityComparer Members

			bool IEqualityComparer.Equals(object value1, object value2)
			{
				return Equals((IDirectoryEntity)value1, (IDirectoryEntity)value2);
			}

			int IEqualityComparer.GetHashCode(object value)
			{
				return GetHashCode((IDirectoryEntity)value);
			}

			#endregion
		}

		#endregion


		private readonly DirectoryContext _directoryContext;
		private Dictionary<IDirectoryEntity, TrackedObject> _trackedObjects;

		public ChangeTracker(DirectoryContext directoryContext)
		{
			_directoryContext = directoryContext;
			_trackedObjects = new Dictionary<IDirectoryEntity, TrackedObject>(new DirectoryEntityEqualityComparer());
		}

		/// <summary>
		/// Adding a tracked new entity again is a no-op that keeps the first parent path and name;
		/// an entity tracked for update or delete cannot be inserted.
		/// </summary>
		public void AddForInsert(IDirectoryEntity entity, string parentPath, string name)
		{
			TrackedObject trackedObject;

			if (_trackedObjects.TryGetValue(entity, out trackedObject))
			{
				//Not possible to insert the same entity twice
				if (!trackedObject.IsNew)
				{
					throw Errors.CannotInsertExistingEntity();
				}
			}
			else
			{
				//Get the meta type
				DirectoryMetaType metaType = GetMetaType(entity.GetType());

				//Create a new tracked object activated for inserting
				trackedObject = TrackedObject.CreateForInsert(entity, metaType, parentPath, name);

				//Add the object to the tracked objects
				_trackedObjects.Add(entity, trackedObject);
			}
		}

		/// <summary>
		/// An entity already tracked in any state, including New, becomes Modified and takes its
		/// current values as the new original snapshot.
		/// </summary>
		public void AddForUpdate(IDirectoryEntity entity)
		{
			Type type = entity.GetType();
			TrackedObject trackedObject;

			//Check if the entity has been already tracked
			if (_trackedObjects.TryGetValue(entity, out trackedObject))
			{
				//A possible planned delete gets back to update
				trackedObject.ConvertToModified();
			}
			else
			{
				//Get the meta type
				DirectoryMetaType metaType = GetMetaType(type);

				//Create a new tracked object activated for updating
				trackedObject = TrackedObject.CreateForUpdate(entity, metaType);

				//Add the object to the tracked objects
				_trackedObjects.Add(entity, trackedObject);
			}
		}

		/// <summary>
		/// An already tracked entity, even a new one not yet written, switches to Deleted and its
		/// original snapshot is dropped.
		/// </summary>
		public void AddForDelete(IDirectoryEntity entity)
		{
			TrackedObject trackedObject;

			//Check if the entity has been already tracked
			if (_trackedObjects.TryGetValue(entity, out trackedObject))
			{
				//Convert the state to delete.
				trackedObject.ConvertToDeleted();
			}
			else
			{
				//Get the meta type
				DirectoryMetaType metaType = GetMetaType(entity.GetType());

				//Create a new tracked object activated for deleting
				trackedObject = TrackedObject.CreateForDelete(entity, metaType);

				//Add the object to the tracked objects
				_trackedObjects.Add(entity, trackedObject);
			}
		}

		public void Remove(IDirectoryEntity entity)
		{
			_trackedObjects.Remove(entity);
		}

		/// <summary>
		/// Call only after a successful submit, because this resets every snapshot to the current
		/// values.
		/// </summary>
		public void AcceptChanges()
		{
			foreach (TrackedObject trackedObject in _trackedObjects.Values)
			{
				//Accept the changes of the tracked object
				//New prepares for updating.
				//Deleted goes final, so no history is left.
				//Modified returns to origin state with new orignal values.
				trackedObject.AcceptChanges();
			}
		}

		public TrackedObject GetTrackedObject(IDirectoryEntity entity)
		{
			TrackedObject trackedObject;

			if (!_trackedObjects.TryGetValue(entity, out trackedObject))
			{
				return null;
			}

			return trackedObject;
		}

		public IDirectoryEntity GetTrackedEntity(IDirectoryEntity entity)
		{
			var tracked = GetTrackedObject(entity);
			return tracked?.Entity;
		}

		public bool IsTracked(IDirectoryEntity entity)
		{
			return _trackedObjects.ContainsKey(entity);
		}

		public IEnumerable<TrackedObject> GetObjectsToInsert()
		{
			return _trackedObjects.Values.Where(x => x.IsNew);
		}

		public IEnumerable<TrackedObject> GetObjectsToUpdate()
		{
			// Modified objects with no changed member are left out, so an unchanged entity causes
			// no directory write.
			return _trackedObjects.Values.Where(x => x.IsModified && x.HasModifiedMembers);
		}

		public IEnumerable<TrackedObject> GetObjectsToDelete()
		{
			return _trackedObjects.Values.Where(x => x.IsDeleted);
		}

		/// <summary>
		/// Throws for a type the meta model does not map, so nothing unmapped is ever tracked.
		/// </summary>
		private DirectoryMetaType GetMetaType(Type type)
		{
			DirectoryMetaType metaType = _directoryContext.MetaModel.GetMetaType(type);

			if (metaType == null)
			{
				throw Errors.UnmappedType(type);
			}

			return metaType;
		}
	}
}
