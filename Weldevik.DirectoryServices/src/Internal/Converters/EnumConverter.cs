/*
 * Converts enum members. Writes change the value to the enum's underlying integral type and hand
 * it to the converter for that type. Reads use the base conversion, with null reading as the zero
 * value.
 */
using System;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Converters;

internal class EnumConverter<T> : Converter<T>
{
    private readonly IConverter _underlyingConverter;

    public EnumConverter(IConverter underlyingConverter)
    {
        _underlyingConverter = underlyingConverter;
    }

    protected override bool IsEmpty(T value)
    {
        // The zero value of the enum counts as empty, matching the integer converter's rule for
        // zero.
        return base.IsEmpty(value) || value!.Equals(default(T));
    }

    protected override T ToMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        object? value)
    {
        if (value == null)
        {
            return default!;
        }

        return base.ToMemberValue(directoryContext, dataMember, value);
    }

    protected override object? ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        T value)
    {
        var enumType = typeof(T);
        var underlyingValue = Convert.ChangeType(value, Enum.GetUnderlyingType(enumType));
        return _underlyingConverter.ToDirectoryValue(directoryContext, dataMember, underlyingValue);
    }
}
