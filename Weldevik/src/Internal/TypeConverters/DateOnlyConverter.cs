/*
 * Converts a DateOnly into a string, bytes and the other date and time types through
 * BaseConverter<DateOnly> overrides, each of which always succeeds. Every date-time result places
 * the date at midnight.
 */
using System;
using Weldevik.Conversion;

namespace Weldevik.Internal.TypeConverters;

internal class DateOnlyConverter : BaseConverter<DateOnly>
{
    protected override bool ToString(DateOnly value, ConversionOptions options, out string result)
    {
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override bool ToByteArray(DateOnly value, ConversionOptions options, out byte[] result)
    {
        result = IO.BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override bool ToDateTime(DateOnly value, ConversionOptions options, out DateTime result)
    {
        // The DateTime produced here has Kind Unspecified.
        result = value.ToDateTime(TimeOnly.MinValue);
        return true;
    }

    protected override bool ToDateTimeOffset(DateOnly value, ConversionOptions options, out DateTimeOffset result)
    {
        // Midnight is given a zero offset, so the result is midnight UTC of that day, whatever the
        // local time zone.
        result = new DateTimeOffset(value.ToDateTime(TimeOnly.MinValue), TimeSpan.Zero);
        return true;
    }

    protected override bool ToTimeOnly(DateOnly value, ConversionOptions options, out TimeOnly result)
    {
        // A date carries no time of day, so every date maps to midnight.
        result = TimeOnly.MinValue;
        return true;
    }
}
