/*
 * Applies all pending tracked changes to the directory in a fixed order: deletes first, then
 * inserts, then updates, each batch handed to a new processor of the matching kind.
 */
#region Using Directives

using Weldevik.DirectoryServices.Internal.ChangeTracking;
using Weldevik.DirectoryServices.Linq;
using System.Collections.Generic;
using System.Linq;

#endregion


namespace Weldevik.DirectoryServices.Internal.ChangeProcessing
{
	internal class ChangeProcessor
	{
		private readonly ChangeTracker _changeTracker;
		private readonly DirectoryContext _context;

		public ChangeProcessor(ChangeTracker changeTracker, DirectoryContext context)
		{
			_changeTracker = changeTracker;
			_context = context;
		}

		public void SubmitChanges()
		{
			//Process the deleted objects
			List<TrackedObject> trackedObjects = _changeTracker.GetObjectsToDelete().ToList();

			// Each stage's query is copied with ToList before any processor runs, and a processor
			// is only created for a non-empty batch; an exception from any Execute ends the whole
			// submission, leaving later objects and stages unprocessed.
			if (trackedObjects.Count > 0)
			{
				var processor = new DeleteProcessor(_context);
				trackedObjects.ForEach(processor.Execute);
			}

			//Process the inserted objects
			trackedObjects = _changeTracker.GetObjectsToInsert().ToList();

			if (trackedObjects.Count > 0)
			{
				var processor = new InsertProcessor(_context);
				trackedObjects.ForEach(processor.Execute);
			}

			//Process the updated objects
			trackedObjects = _changeTracker.GetObjectsToUpdate().ToList();

			if (trackedObjects.Count > 0)
			{
				var processor = new UpdateProcessor(_context);
				trackedObjects.ForEach(processor.Execute);
			}
		}
	}
}
