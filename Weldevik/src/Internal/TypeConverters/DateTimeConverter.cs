/*
 * Converts a DateTime into a string, bytes, DateTimeOffset, DateOnly and TimeOnly through
 * BaseConverter<DateTime> overrides, none of which fails.
 */
using System;
using Weldevik.Conversion;

namespace Weldevik.Internal.TypeConverters;

internal class DateTimeConverter : BaseConverter<DateTime>
{
    protected override bool ToString(DateTime value, ConversionOptions options, out string result)
    {
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override bool ToByteArray(DateTime value, ConversionOptions options, out byte[] result)
    {
        result = IO.BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override bool ToDateTimeOffset(DateTime value, ConversionOptions options, out DateTimeOffset result)
    {
        // An Unspecified Kind is read as UTC with a zero offset instead of taking the machine's
        // local offset. Local and Utc values go through the DateTimeOffset constructor, which
        // gives them the local offset and a zero offset respectively.
        if (value.Kind == DateTimeKind.Unspecified)
        {
            result = new DateTimeOffset(value, TimeSpan.Zero);
            return true;
        }

        result = new DateTimeOffset(value);
        return true;
    }

    protected override bool ToDateOnly(DateTime value, ConversionOptions options, out DateOnly result)
    {
        // The time of day is dropped here, while ToTimeOnly below keeps only the time of day.
        result = DateOnly.FromDateTime(value);
        return true;
    }

    protected override bool ToTimeOnly(DateTime value, ConversionOptions options, out TimeOnly result)
    {
        result = TimeOnly.FromDateTime(value);
        return true;
    }
}
