/*
 * Handles Guid members with Guid.Empty as the empty value: null reads as Guid.Empty, and
 * Guid.Empty is written as null. Other writes follow the schema property's managed type and pass
 * the Guid through, give its byte form, or give its string form.
 */
using System;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Converters;

internal class GuidConverter : Converter<Guid>
{
    private static readonly Guid _emptyValue = Guid.Empty;

    protected override bool IsEmpty(Guid value)
    {
        return value == _emptyValue;
    }

    protected override Guid ToMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        object? value)
    {
        if (value is null)
        {
            return _emptyValue;
        }

        if (value is Guid guid)
        {
            return guid;
        }

        return base.ToMemberValue(directoryContext, dataMember, value);
    }

    protected override object? ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        Guid value)
    {
        if (value == _emptyValue)
        {
            return null;
        }

        var schemaProperty = directoryContext.GetSchemaProperty(dataMember);
        if (schemaProperty is null)
        {
            return null;
        }

        if (schemaProperty.ManagedType == typeof(Guid))
        {
            return value;
        }

        if (schemaProperty.ManagedType == typeof(byte[]))
        {
            // ToByteArray yields 16 bytes in Guid's own layout, whose first three fields are
            // little-endian rather than in the order of the text form.
            return value.ToByteArray();
        }

        if (schemaProperty.ManagedType == typeof(string))
        {
            // This is the default "D" format: 32 hex digits in hyphenated groups.
            return value.ToString();
        }

        throw Errors.CannotConvertToDirectoryPropertyValue(dataMember, schemaProperty.Syntax);
    }
}
