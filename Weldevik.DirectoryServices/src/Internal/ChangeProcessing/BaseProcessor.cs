/*
 * Shared base of the change processors: each subclass applies one TrackedObject to the directory
 * in Execute, using the DirectoryContext given at construction.
 */
#region Using Directives

using Weldevik.DirectoryServices.Internal.ChangeTracking;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using System.Runtime.InteropServices;
using Weldevik.DirectoryServices.Linq;
using System.DirectoryServices;

#endregion


namespace Weldevik.DirectoryServices.Internal.ChangeProcessing
{
	internal abstract class BaseProcessor
	{
		private readonly DirectoryContext _context;

		protected BaseProcessor(DirectoryContext context)
		{
			_context = context;
		}

		public abstract void Execute(TrackedObject trackedObject);

		protected DirectoryContext Context
		{
			get { return _context; }
		}

		#region Directory Methods

		protected void Commit(DirectoryEntry entry)
		{
			try
			{
				entry.CommitChanges();
			}
			catch (COMException ex)
			{
				//Write short error message for COM exception
				_context.Logger.WriteInfo(ex);
				// A COM failure from CommitChanges is only logged as info here, and the bare throw
				// hands it on to the caller with its original stack trace.
				throw;
			}
		}

		#endregion
	}
}
