/*
 * LINQ query provider extended with a parameterless Execute returning an untyped result.
 */
using System.Linq;

namespace Weldevik.DirectoryServices.Internal.Query
{
    internal interface IDirectoryQueryProvider : IQueryProvider
    {
        object Execute();
    }
}
