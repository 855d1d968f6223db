using System.Linq;

namespace Weldevik.DirectoryServices.Internal.QueryOld
{
    internal interface IDirectoryQueryProvider : IQueryProvider
    {
        /// <summary>
        /// Runs the query held by this provider, with no expression argument.
        /// </summary>
        object Execute();
    }
}
