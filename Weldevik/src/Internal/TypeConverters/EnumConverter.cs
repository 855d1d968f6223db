/*
 * Converts an enum value of TEnum: strings and byte arrays are produced from the enum itself, and
 * every other target is reached by first changing the value to TBase with Convert.ChangeType and
 * passing it to the converter that GetConverter<TBase> returned in the constructor.
 */
using Weldevik.Conversion;
using Weldevik.IO;
using System;
using System.Numerics;

namespace Weldevik.Internal.TypeConverters;

internal class EnumConverter<TEnum, TBase> : BaseConverter<TEnum>
    where TEnum : struct, Enum
{
    private readonly ITypeConverter _underlyingConverter;

    public EnumConverter()
    {
        _underlyingConverter = GetConverter<TBase>();
    }

    protected override bool TryConvert(Type targetType, TEnum value, ConversionOptions options, out object? result)
    {
        // These two targets are handled before the numeric hand-off so that a string gives the
        // enum's named form rather than the number's text.
        if (targetType == typeof(string))
        {
            var successful = ToString(value, options, out string? output);
            result = output;
            return successful;
        }
        else if (targetType == typeof(byte[]))
        {
            var successful = ToByteArray(value, options, out byte[]? output);
            result = output;
            return successful;
        }

        TBase numericValue = (TBase)Convert.ChangeType(value, typeof(TBase));
        return _underlyingConverter.TryConvert(targetType, numericValue, options, out result);
    }

    protected override bool ToString(TEnum value, ConversionOptions options, out string result)
    {
        // Enum.ToString takes only a format string, so options.FormatProvider is not used here.
        result = value.ToString(options.Format);
        return true;
    }

    protected override bool ToByteArray(TEnum value, ConversionOptions options, out byte[] result)
    {
        result = BinaryConverter.GetBytes((Enum)value, options.Endianness);
        return true;
    }
}
