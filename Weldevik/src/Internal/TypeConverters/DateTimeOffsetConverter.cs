/*
 * Converts a DateTimeOffset into a string, bytes and the separate date and time types through
 * BaseConverter overrides that always succeed.
 */
using System;
using Weldevik.Conversion;

namespace Weldevik.Internal.TypeConverters;

internal class DateTimeOffsetConverter : BaseConverter<DateTimeOffset>
{
    protected override bool ToString(DateTimeOffset value, ConversionOptions options, out string result)
    {
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override bool ToByteArray(DateTimeOffset value, ConversionOptions options, out byte[] result)
    {
        result = IO.BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override bool ToDateTime(DateTimeOffset value, ConversionOptions options, out DateTime result)
    {
        // DateTime gives the clock time with the offset discarded and Kind Unspecified, so 10:00
        // at +02:00 becomes 10:00, not the UTC 08:00.
        result = value.DateTime;
        return true;
    }

    protected override bool ToDateOnly(DateTimeOffset value, ConversionOptions options, out DateOnly result)
    {
        // The date and time parts also come from the value's own clock time, not from UTC.
        result = DateOnly.FromDateTime(value.DateTime);
        return true;
    }

    protected override bool ToTimeOnly(DateTimeOffset value, ConversionOptions options, out TimeOnly result)
    {
        result = TimeOnly.FromDateTime(value.DateTime);
        return true;
    }
}
