/*
 * Converts single-character members. '\0' counts as empty and is also what a null directory value
 * reads as. Writes produce a char, a one-character string or a numeric form, chosen by the schema
 * property's managed type.
 */
using System;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Converters;

internal class CharConverter : Converter<char>
{
    protected override bool IsEmpty(char value)
    {
        return base.IsEmpty(value) || value == default(char);
    }

    protected override char ToMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        object? value)
    {
        if (value is null)
        {
            return default;
        }

        if (value is char c)
        {
            return c;
        }

        return base.ToMemberValue(directoryContext, dataMember, value);
    }

    protected override object? ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        char value)
    {
        var schemaProperty = directoryContext.GetSchemaProperty(dataMember);
        if (schemaProperty is null)
        {
            return null;
        }

        var type = schemaProperty.ManagedType;
        if (type == typeof(char))
        {
            return value;
        }

        if (type == typeof(string))
        {
            return new string(value, 1);
        }

        try
        {
            // The char is cast to short and then changed to the managed type, so 'A' becomes 65
            // and, for an int attribute, the boxed int 65; any failure of Convert.ChangeType
            // surfaces as a mapping error.
            return Convert.ChangeType((short)value, type);
        }
        catch
        {
            throw Errors.CannotConvertToDirectoryPropertyValue(dataMember, schemaProperty.Syntax);
        }
    }
}
