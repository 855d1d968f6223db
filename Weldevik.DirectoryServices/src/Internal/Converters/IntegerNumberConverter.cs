/*
 * Handles integer-number members, with zero as the empty value. Reads take a value already of type
 * T as is and leave other types to the base conversion. Writes shape the number to the schema
 * property's managed type, passing it through, formatting it as text, or changing it to another
 * numeric type.
 */
using System;
using System.Globalization;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Converters;

internal class IntegerNumberConverter<T> : Converter<T>
    where T : struct, IConvertible
{
    protected override bool IsEmpty(T value)
    {
        return base.IsEmpty(value) || value.Equals(default(T));
    }

    protected override T ToMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        object? value)
    {
        if (value is null)
        {
            return default;
        }

        if (value is T typedValue)
        {
            return typedValue;
        }

        return base.ToMemberValue(directoryContext, dataMember, value);
    }

    protected override object? ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        T value)
    {
        var schemaProperty = directoryContext.GetSchemaProperty(dataMember);
        if (schemaProperty is null)
        {
            return null;
        }

        var type = schemaProperty.ManagedType;

        if (type == typeof(T))
        {
            return value;
        }

        if (type == typeof(string))
        {
            // Invariant formatting writes 1000 as "1000", without group separators.
            return value.ToString(CultureInfo.InvariantCulture);
        }

        try
        {
            // IConvertible.ToType changes the number to the managed type; a long of 3000000000
            // bound to an int attribute overflows and becomes a mapping error.
            return value.ToType(type, CultureInfo.InvariantCulture);
        }
        catch
        {
            throw Errors.CannotConvertToDirectoryPropertyValue(dataMember, schemaProperty.Syntax);
        }
    }
}
