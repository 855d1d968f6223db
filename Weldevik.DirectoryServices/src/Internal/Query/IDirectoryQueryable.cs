/*
 * Queryable directory source that also exposes the metadata type describing its entities.
 */
using System.Collections;
using System.Linq;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.Query
{
    internal interface IDirectoryQueryable : IQueryable, IEnumerable
    {
        DirectoryMetaType MetaType { get; }
    }
}
