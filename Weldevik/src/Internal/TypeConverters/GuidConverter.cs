/*
 * Converts a Guid to text with the options' format string and provider, and to bytes through
 * BinaryConverter with the options' Endianness.
 */
using Weldevik.Conversion;
using Weldevik.IO;
using System;
using System.Numerics;

namespace Weldevik.Internal.TypeConverters;

internal class GuidConverter : BaseConverter<Guid>
{
    protected override bool ToString(Guid value, ConversionOptions options, out string result)
    {
        // Guid formatting ignores the provider; the format string alone picks the layout.
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override bool ToByteArray(Guid value, ConversionOptions options, out byte[] result)
    {
        result = BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }
}
