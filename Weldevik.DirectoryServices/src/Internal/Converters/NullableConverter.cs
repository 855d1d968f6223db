/*
 * Wraps the converter for a value type T to serve T? members. Null reads and writes as null, and
 * other values go through the inner converter.
 */
using System;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Converters;

internal class NullableConverter<T> : Converter<T?>
    where T : struct
{
    private readonly IConverter _underlyingConverter;

    public NullableConverter(IConverter underlyingConverter)
    {
        _underlyingConverter = underlyingConverter;
    }

    protected override T? ToMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        object? value)
    {
        if (value == null)
        {
            return null;
        }

        var convertedValue = (T?)_underlyingConverter.ToEntityMemberValue(directoryContext, dataMember, value);

        // A value the inner converter deems empty reads as null, so for int? an attribute holding
        // 0 becomes null rather than 0.
        return !_underlyingConverter.IsEmpty(convertedValue) ? convertedValue : null;
    }

    protected override object? ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        T? value)
    {
        if (value.HasValue)
        {
            // Passes on the unwrapped value, which the inner converter may still write as null, as
            // the Guid converter does for Guid.Empty.
            return _underlyingConverter.ToDirectoryValue(directoryContext, dataMember, value.Value);
        }

        return null;
    }
}
