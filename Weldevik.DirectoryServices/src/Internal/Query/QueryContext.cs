/*
 * Carries the directory context and its metadata model through one query's analysis and execution,
 * and holds the query text that QueryProcessor stores after analysis.
 */
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Query
{
	internal class QueryContext : DisposableFrameworkObject
	{
		private readonly DirectoryContext _context;

		public QueryContext(DirectoryContext context)
		{
			this._context = context;
		}

		public DirectoryContext Context
		{
			get { return this._context; }
		}

		public DirectoryMetaModel MetaModel
		{
			get { return this._context.MetaModel; }
		}

		public string? QueryString { get; set; }

		public string? OrderByString { get; set; }

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
