/*
 * Creates one new directory entry for a tracked entity. It checks the entry name, the parent path,
 * the schema class and the mandatory members, then adds a child of the mapped class under the
 * parent entry and copies each modified member into its properties. After that it commits, syncs
 * dependent data and raises the entity-inserted event. A member whose schema property is missing
 * either aborts the insert or, when IgnoreSchemaErrors is set, is skipped and logged as ignored.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Weldevik.DirectoryServices.Internal.ChangeTracking;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Query;
using System.DirectoryServices;
using Weldevik.DirectoryServices.Linq;
using System.Diagnostics;
using Weldevik.DirectoryServices.Internal.Utils;
using System.Linq;
using Weldevik.Directoryservices.Internal.Metadata;

#endregion


namespace Weldevik.DirectoryServices.Internal.ChangeProcessing
{
	internal class InsertProcessor : BaseProcessor
	{
		public InsertProcessor(DirectoryContext context)
			: base(context)
		{
		}

		public override void Execute(TrackedObject trackedObject)
		{
			DirectoryContext context = Context;
			var entity = trackedObject.Entity;
			var path = trackedObject.ParentPath;
			var name = trackedObject.NewEntryName;
			var metaType = trackedObject.MetaType;
			var className = metaType.MappedName;
			// Holds the members actually written to the entry, which are passed to the inserted
			// event at the end.
			var memberValues = new List<MemberValue>();

			//Collect the changed values
			var modifiedMembers = trackedObject.GetModifiedMembers();

			//Check if the name and the path have been set
			if (string.IsNullOrEmpty(name))
			{
				throw Errors.EntityNameMissing();
			}

			if (string.IsNullOrEmpty(path))
			{
				throw Errors.DirectoryPathMissing();
			}

			//Check if the schema class is available in the directory schema
			if (!context.ExistsSchemaClass(className))
			{
				throw Errors.SchemaClassNotFound(metaType.Type, className);
			}

			//Check for empty values in the required members
			foreach (var requiredMember in metaType.Members.Where(item => item.IsMandatory))
			{
				// For a new object GetModifiedMembers holds only insertable, non-empty members, so
				// a mandatory member missing from it is empty or not insertable, and the insert is
				// refused.
				if (!modifiedMembers.ContainsKey(requiredMember))
				{
					throw Errors.EmptyRequiredMember(requiredMember);
				}
			}

			//Start the logging
			DirectoryLogger logger = context.Logger;
			Stopwatch stopWatch = logger.WriteStartOperation("Insert Entity");

			using (DirectoryEntry parentEntry = DirectoryHelper.CreateDirectoryEntry(path, context.Credential))
			{
				// The child entry exists only locally until Commit, yet its Path is already known
				// and is stored on the entity before any property is set.
				using (DirectoryEntry createdEntry = parentEntry.Children.Add(name, className))
				{
					string entryPath = createdEntry.Path;
					entity.Path = entryPath;

					// Log lines are buffered during the loop and written afterwards as two groups,
					// new values first and then ignored ones; the lists are only filled when
					// logging is enabled.
					List<string> newValuesToLog = new List<string>();
					List<string> skippedValuesToLog = new List<string>();

					//Log additional information
					logger.WriteLine("Path: " + entryPath);
					logger.WriteLine("Parent Path: " + path);
					logger.WriteLine("Name: " + name);

					//Process the changed member values
					if (modifiedMembers.Count > 0)
					{
						// Members are handled in case-insensitive name order, so properties are
						// set and logged in the same sequence on every run.
						foreach (var modifiedMember in modifiedMembers.Keys.OrderBy(x => x.MemberName, StringComparer.CurrentCultureIgnoreCase))
						{
							string propertyName = modifiedMember.MappedName;
							object value = modifiedMembers[modifiedMember].Value;

							if (!context.ExistsSchemaProperty(modifiedMember))
							{
								if (!context.Configuration.IgnoreSchemaErrors)
								{
									throw Errors.SchemaPropertyNotFound(metaType.Type, modifiedMember.MemberInfo, className, propertyName);
								}

								if (context.Configuration.IsLoggingEnabled)
								{
									skippedValuesToLog.Add(logger.ToText(modifiedMember, value));
								}
							}
							else
							{
								PropertyValueCollection propertyCollection = createdEntry.Properties[modifiedMember.MappedName];

								// The property is filled by the member's value manager, given the
								// context and the entity; the captured value is kept only for the
								// event and the log.
								modifiedMember.ValueManager.SetDirectoryPropertyValue(context, entity, propertyCollection);

								memberValues.Add(new MemberValue(modifiedMember.MemberInfo, value));

								if (context.Configuration.IsLoggingEnabled)
								{
									newValuesToLog.Add(logger.ToText(modifiedMember, value));
								}
							}
						}

						//Log the changed and skipped member values
						if (context.Configuration.IsLoggingEnabled)
						{
							if (newValuesToLog.Count > 0)
							{
								logger.WriteLine("New Values:");

								foreach (string value in newValuesToLog)
								{
									logger.WriteLine("\t" + value);
								}
							}

							if (skippedValuesToLog.Count > 0)
							{
								logger.WriteLine("Ignored Values:");

								foreach (string value in skippedValuesToLog)
								{
									logger.WriteLine("\t" + value);
								}
							}
						}
					}

					//Commit the entry
					Commit(createdEntry);

					//Sync the dependencies of the directory entity
					LoadHelper.SyncOnInsert(context, entity, metaType);
				}
			}

			//End the logging
			logger.WriteEndOperation(stopWatch);

			//Raise the event
			context.RaiseEntityInserted(entity, memberValues);
		}
	}
}
