/*
 * Converts a time of day to text, bytes and other date and time types, reading its tick count as
 * the span since midnight.
 */
using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters;

internal class TimeOnlyConverter : BaseConverter<TimeOnly>
{
    protected override Boolean ToString(TimeOnly value, ConversionOptions options, out String result)
    {
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override Boolean ToByteArray(TimeOnly value, ConversionOptions options, out Byte[] result)
    {
        result = BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override Boolean ToDateTime(TimeOnly value, ConversionOptions options, out DateTime result)
    {
        // The ticks become an offset from 0001-01-01, so 13:30 turns into 13:30 on that first day,
        // with unspecified Kind.
        result = new DateTime(value.Ticks);
        return true;
    }

    protected override Boolean ToDateTimeOffset(TimeOnly value, ConversionOptions options, out DateTimeOffset result)
    {
        // Same first-day date, with a zero UTC offset.
        result = new DateTimeOffset(new DateTime(value.Ticks), TimeSpan.Zero);
        return true;
    }

    protected override Boolean ToDateOnly(TimeOnly value, ConversionOptions options, out DateOnly result)
    {
        // A time of day carries no date, so the result is the default date, 0001-01-01.
        result = default;
        return true;
    }

    protected override Boolean ToTimeSpan(TimeOnly value, ConversionOptions options, out TimeSpan result)
    {
        // Ranges from zero up to one tick short of 24 hours.
        result = new TimeSpan(value.Ticks);
        return true;
    }
}
