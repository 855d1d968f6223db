/*
 * Typed base for the converters. Subclasses implement the write direction and may override
 * emptiness and reading. The explicit IConverter members cast object values to T and forward to
 * those typed methods. Reads fall back to the TryConvert helper and raise a mapping error when it
 * cannot convert.
 */
using System;
using Weldevik.Conversion;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Converters;

internal abstract class Converter<T> : IConverter
{
    protected abstract object? ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        T value);

    protected virtual bool IsEmpty(T value)
    {
        // By default only null is empty, so for a value-type T this is false unless a subclass
        // overrides it.
        return value is null;
    }

    protected virtual T ToMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        object? value)
    {
        if (value is null)
        {
            return default!;
        }

        if (Converter.TryConvert(typeof(T), value.GetType(), value, out var convertedValue))
        {
            return (T)convertedValue!;
        }

        throw Errors.CannotConvertToEntityMemberValue(dataMember, value.GetType());
    }

    bool IConverter.IsEmpty(object? value)
    {
        if (value is T typedValue)
        {
            return IsEmpty(typedValue);
        }

        // A value that is not of type T counts as empty only when it is null.
        return value is null;
    }

    object? IConverter.ToEntityMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        object? value)
    {
        return ToMemberValue(directoryContext, dataMember, value);
    }

    object? IConverter.ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        object? value)
    {
        // When T is a value type, a null value cannot be unboxed, so the value must not be null
        // here.
        return ToDirectoryValue(directoryContext, dataMember, (T)value!);
    }
}
