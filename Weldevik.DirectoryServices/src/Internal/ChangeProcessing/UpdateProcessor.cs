/*
 * Writes the modified members of one tracked entity back to its existing directory entry, found
 * through the entity's Path. It first checks the path, the schema class and that no mandatory
 * member was changed to empty. Then it sets each changed member's property, commits, syncs
 * dependent data, ends the timed log and raises the entity-updated event with the members written.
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
	internal class UpdateProcessor : BaseProcessor
	{
		public UpdateProcessor(DirectoryContext context)
			: base(context)
		{
		}

		public override void Execute(TrackedObject trackedObject)
		{
			DirectoryContext context = Context;
			var entity = trackedObject.Entity;
			string path = entity.Path;
			var metaType = trackedObject.MetaType;
			var className = metaType.MappedName;
			var memberValues = new List<MemberValue>();

			//Collect the changed values
			var modifiedMembers = trackedObject.GetModifiedMembers();

			//Check if the path has been set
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
			foreach (var requiredMember in modifiedMembers.Keys.Where(x => x.IsMandatory))
			{
				// Unlike inserts, only mandatory members that appear among the modifications are
				// checked: one left unchanged passes, while one whose new value is empty is
				// refused.
				object value = modifiedMembers[requiredMember].Value;

				if (requiredMember.ValueManager.IsEmpty(value))
				{
					throw Errors.EmptyRequiredMember(requiredMember);
				}
			}

			//Start the logging
			DirectoryLogger logger = context.Logger;
			Stopwatch stopWatch = logger.WriteStartOperation("Update Entity");

			// The entry stays open through commit, sync, end of logging and the event; an
			// exception thrown before Commit means no property change is sent to the directory.
			using (DirectoryEntry entry = DirectoryHelper.CreateDirectoryEntry(path, context.Credential))
			{
				List<string> changedValuesToLog = new List<string>();
				List<string> skippedValuesToLog = new List<string>();

				//Process the changed member values
				foreach (var modifiedMember in modifiedMembers.Keys.OrderBy(x => x.MemberName, StringComparer.CurrentCultureIgnoreCase))
				{
					string propertyName = modifiedMember.MappedName;
					object value = modifiedMembers[modifiedMember].Value;

					// A member with no schema property throws unless IgnoreSchemaErrors is set; in
					// that case it is left out of the entry and out of the event, and is only
					// noted as ignored in the log.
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
						PropertyValueCollection propertyCollection = entry.Properties[modifiedMember.MappedName];

						// The loop never reads the change State, so how emptied members are
						// written is left to the member's value manager.
						modifiedMember.ValueManager.SetDirectoryPropertyValue(context, entity, propertyCollection);						

						memberValues.Add(new MemberValue(modifiedMember.MemberInfo, value));

						if (context.Configuration.IsLoggingEnabled)
						{
							changedValuesToLog.Add(logger.ToText(modifiedMember, value));
						}
					}
				}

				//Log the changed and skipped member values
				if (context.Configuration.IsLoggingEnabled)
				{
					// As in the insert path, the lines collected in the loop are written here in
					// two groups.
					if (changedValuesToLog.Count > 0)
					{
						logger.WriteLine("Changed Values:");

						foreach (string value in changedValuesToLog)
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

				//Commit the entry
				Commit(entry);

				//Sync the dependencies of the directory entity
				LoadHelper.SyncOnUpdate(context, entity, metaType);

				//End the logging
				logger.WriteEndOperation(stopWatch);

				//Raise the event
				context.RaiseEntityUpdated(entity, memberValues);
			}
		}
	}
}
