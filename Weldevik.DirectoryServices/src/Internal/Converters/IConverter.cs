/*
 * Contract for converting a member's value between its entity form and its directory form, given
 * the context and member metadata, and for testing emptiness.
 */
using Weldevik.DirectoryServices.Linq;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.Converters
{
    internal interface IConverter
    {
        bool IsEmpty(object value);
        object ToEntityMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember, object value);
        object ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember, object value);
    }
}
