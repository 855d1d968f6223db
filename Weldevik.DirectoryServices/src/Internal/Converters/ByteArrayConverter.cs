/*
 * Passes byte arrays through in both directions. Reads keep null as null and return a byte array
 * as the same instance, and defer other types to the base conversion. Writes accept only a schema
 * property whose managed type is byte[].
 */
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Converters;

internal class ByteArrayConverter : Converter<byte[]>
{
    protected override byte[]? ToMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        object? value)
    {
        if (value is null)
        {
            return null;
        }

        if (value is byte[] bytes)
        {
            return bytes;
        }

        return base.ToMemberValue(directoryContext, dataMember, value);
    }

    protected override object? ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        byte[] value)
    {
        var schemaProperty = directoryContext.GetSchemaProperty(dataMember);
        if (schemaProperty is null)
        {
            return null;
        }

        if (schemaProperty.ManagedType == typeof(byte[]))
        {
            return value;
        }

        // Any other managed type, string included, is a mapping error.
        throw Errors.CannotConvertToDirectoryPropertyValue(dataMember, schemaProperty.Syntax);
    }
}
