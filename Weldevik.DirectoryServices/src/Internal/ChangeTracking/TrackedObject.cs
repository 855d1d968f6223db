/*
 * Tracks one directory entity for a pending insert, update or delete and works out which mapped
 * members changed. Updates compare the current member values with a snapshot taken by
 * StartTracking. Inserts need no snapshot and report every insertable non-empty member, while
 * deletes and dead objects drop the snapshot. AcceptChanges moves new and modified objects to
 * Modified with a fresh snapshot and turns deleted ones into Dead, after which IsNew, IsModified
 * and IsDeleted are all false.
 */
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
	internal class TrackedObject
	{
		private readonly DirectoryMetaType _metaType;
		private readonly IDirectoryEntity _entity;
		private TrackingState _state;
		/// <summary>
		/// Snapshot taken by StartTracking; it is null for new, deleted and dead objects, and
		/// members whose value was null or empty have no key.
		/// </summary>
		private Dictionary<DirectoryMetaMember, object> _originalValues;

		private TrackedObject(DirectoryMetaType metaType, IDirectoryEntity entity, TrackingState state)
		{
			_metaType = metaType;
			_entity = entity;
			_state = state;
		}

		public DirectoryMetaType MetaType
		{
			get { return _metaType; }
		}

		public IDirectoryEntity Entity
		{
			get { return _entity; }
		}

		public string ParentPath { get; private set; }

		public string NewEntryName { get; private set; }

		#region Factory Methods

		public static TrackedObject CreateForInsert(
			IDirectoryEntity entity,
			DirectoryMetaType metaType,
			string parentPath,
			string name)
		{
			// Only inserts set ParentPath and NewEntryName; the update and delete factories leave
			// them null.
			return new TrackedObject(metaType, entity, TrackingState.New) { ParentPath = parentPath, NewEntryName = name };
		}

		public static TrackedObject CreateForUpdate(
			IDirectoryEntity entity,
			DirectoryMetaType metaType)
		{
			// The snapshot is taken at once, so later edits to the entity show up as
			// modifications.
			var tracked = new TrackedObject(metaType, entity, TrackingState.Modified);
			tracked.StartTracking();
			return tracked;
		}

		public static TrackedObject CreateForDelete(
			IDirectoryEntity entity,
			DirectoryMetaType metaType)
		{
			return new TrackedObject(metaType, entity, TrackingState.Deleted);
		}

		#endregion

		#region Public Methods

		public bool IsNew
		{
			get { return _state == TrackingState.New; }
		}

		public bool IsModified
		{
			get { return _state == TrackingState.Modified; }
		}

		public bool IsDeleted
		{
			get { return _state == TrackingState.Deleted; }
		}

		public void AcceptChanges()
		{
			if (IsDeleted)
			{
				//Delete is final
				ConvertToDead();
			}
			else if (IsNew)
			{
				//It was a newly created object.
				//Tracking should start with original = current.
				ConvertToModified();
			}
			else if (IsModified)
			{
				//It was modified.
				//Tracking should now use the changes as origin.
				ConvertToModified();
			}
		}

		public void StartTracking()
		{
			_originalValues = GetOriginalValues();
		}

		public void StopTracking()
		{
			_originalValues = null;
		}

		public bool HasModifiedMembers
		{
			get { return EnumModifiedMembers().Any(); }
		}

		public IDictionary<DirectoryMetaMember, ModifiedMember> GetModifiedMembers()
		{
			// EnumModifiedMembers yields at most one change per entry in MetaType.Members, and the
			// result is keyed by that member metadata.
			return EnumModifiedMembers().ToDictionary(x => x.Member, x => x);
		}

		public void ConvertToModified()
		{
			_state = TrackingState.Modified;
			// Re-snapshots the entity so its current values become the baseline for the next
			// comparison; this is also how a planned delete is turned back into an update.
			StartTracking();
		}

		public void ConvertToDeleted()
		{
			_state = TrackingState.Deleted;
			StopTracking();
		}

		public void ConvertToDead()
		{
			_state = TrackingState.Dead;
			StopTracking();
		}

		#endregion

		#region Helper Methods

		private Dictionary<DirectoryMetaMember, object> GetOriginalValues()
		{
			var originalValues = new Dictionary<DirectoryMetaMember, object>();

			foreach (var member in _metaType.Members)
			{
				var value = member.GetValue(_entity);

				// Null and empty values are not stored, so EnumModifiedMembers treats those
				// members as originally empty.
				if (value != null && !member.ValueManager.Converter.IsEmpty(value))
				{
					// Collections are copied item by item into an ArrayList and cloneable values
					// are cloned, so later adds or removes on the entity's collection leave the
					// snapshot as it was; other values are stored by reference.
					if (TypeHelper.IsCollection(value.GetType()))
					{
						var arrayList = new ArrayList();

						foreach (var item in (IEnumerable)value)
						{
							arrayList.Add(item);
						}

						originalValues.Add(member, arrayList);
					}
					else if (value is ICloneable)
					{
						originalValues.Add(member, ((ICloneable)value).Clone());
					}
					else
					{
						originalValues.Add(member, value);
					}
				}
			}

			return originalValues;
		}

		private IEnumerable<ModifiedMember> EnumModifiedMembers()
		{
			bool isNew = IsNew;

			foreach (var member in _metaType.Members)
			{
				//Jump over all not editable members
				if ((isNew && !member.IsInsertable) || (!isNew && !member.IsUpdatable))
				{
					continue;
				}

				//Get the current member value
				object memberValue = member.GetValue(_entity);

				//Check whether the member value can be handled as empty
				bool isMemberEmpty = member.ValueManager.IsEmpty(memberValue);

				// A new object has no original values, so every non-empty insertable member is an
				// Add.
				if (isNew)
				{
					//Add not empty values of a new created instance
					if (!isMemberEmpty)
					{
						yield return new ModifiedMember(member, memberValue, ModifiedMemberState.Add);
					}
				}
				else
				{
					object originalValue;

					// No snapshot entry means the member was empty at snapshot time, or no
					// snapshot exists; becoming non-empty makes it an Add, and staying empty is no
					// change.
					if (_originalValues == null || !_originalValues.TryGetValue(member, out originalValue))
					{
						//The member was not part of the original data.
						//Means, it must have changed its value from empty to not empty.
						if (!isMemberEmpty)
						{
							yield return new ModifiedMember(member, memberValue, ModifiedMemberState.Add);
						}
					}
					else if (!Equals(originalValue, memberValue))
					{
						//The value has changed.
						if (isMemberEmpty)
						{
							//No, it is empty.
							//That means, the value should be removed.
							yield return new ModifiedMember(member, memberValue, ModifiedMemberState.Delete);
						}
						else
						{
							// Equals between the snapshot ArrayList and the entity's collection
							// compares references, so a non-empty collection always gets here and
							// is compared item by item in order. For original [a, b] and current
							// [b, a] the counts match but index 0 differs, giving Replace; equal
							// items give no change.
							ArrayList originalList = originalValue as ArrayList;

							if (originalList != null)
							{
								if (memberValue != null && TypeHelper.IsCollection(memberValue.GetType()))
								{
									/*This does not consider the different order of items */

									var currentList = ((IEnumerable)memberValue).Cast<object>().ToList();
									bool isModified = false;

									if (originalList.Count != currentList.Count)
									{
										isModified = true;
									}
									else
									{
										for (int i = 0; i < originalList.Count; i++)
										{
											if (!Equals(originalList[i], currentList[i]))
											{
												isModified = true;
												break;
											}
										}
									}

									if (isModified)
									{
										yield return new ModifiedMember(member, memberValue, ModifiedMemberState.Replace);
									}
								}
							}
							else
							{
								//The complete value has changed.
								//That means, it should be replaced.
								if (!Equals(originalValue, memberValue))
								{
									// This runs only after the outer Equals check has already
									// failed, so every non-list change that gets here becomes a
									// Replace.
									yield return new ModifiedMember(member, memberValue, ModifiedMemberState.Replace);
								}
							}
						}
					}
				}
			}
		}

		#endregion
	}
}
