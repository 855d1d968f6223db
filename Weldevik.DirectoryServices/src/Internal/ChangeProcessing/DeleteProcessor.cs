/*
 * Deletes one tracked entity from the directory by its stored Path, inside a timed log operation,
 * and then raises the context's entity-deleted event.
 */
#region Using Directives

using Weldevik.DirectoryServices.Internal.ChangeTracking;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Interop;
using Weldevik.DirectoryServices.Linq;
using System.Diagnostics;

#endregion


namespace Weldevik.DirectoryServices.Internal.ChangeProcessing
{
	internal class DeleteProcessor : BaseProcessor
	{
		public DeleteProcessor(DirectoryContext context)
			: base(context)
		{
		}

		public override void Execute(TrackedObject trackedObject)
		{
			DirectoryContext context = Context;
			var entity = trackedObject.Entity;
			string path = entity.Path;

			// Fails before any logging starts, because the path is the only key used to reach the
			// directory object.
			if (string.IsNullOrEmpty(path))
			{
				throw Errors.DirectoryPathMissing();
			}

			//Start the logging
			DirectoryLogger logger = context.Logger;
			Stopwatch stopWatch = logger.WriteStartOperation("Delete Entity");

			//Log additional information
			logger.WriteLine("Path: " + path);

			//Delete the object
			using (AdsObject adsObject = AdsObject.Create(path, context.Credential))
			{
				// If Delete throws, the using block still disposes the object, but the end of the
				// log operation and the deleted event are skipped.
				adsObject.Delete();
			}

			//End the logging
			logger.WriteEndOperation(stopWatch);

			//Raise the event
			context.RaiseEntityDeleted(entity);
		}
	}
}
