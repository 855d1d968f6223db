/*
 * Converts a TimeSpan to text, to bytes, or to a time of day whose ticks must lie within
 * TimeOnly's one-day range.
 */
using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters;

internal class TimeSpanConverter : BaseConverter<TimeSpan>
{
    protected override Boolean ToString(TimeSpan value, ConversionOptions options, out String result)
    {
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override Boolean ToByteArray(TimeSpan value, ConversionOptions options, out Byte[] result)
    {
        result = BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override Boolean ToTimeOnly(TimeSpan value, ConversionOptions options, out TimeOnly result)
    {
        var ticks1 = value.Ticks;
        var ticks2 = TimeOnly.MinValue.Ticks;
        var ticks3 = TimeOnly.MaxValue.Ticks;
        // TimeOnly.MinValue has 0 ticks and MaxValue is one tick short of 24 hours. Negative spans
        // and spans of a full day or more, such as 25 hours, are therefore out of range: Checked
        // fails, and otherwise Saturating picks the bound.
        if (ticks1 < ticks2)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = TimeOnly.MinValue;
                return true;
            }
        }

        if (ticks1 > ticks3)
        {

            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = TimeOnly.MaxValue;
                return true;
            }
        }

        // TimeOnly's constructor rejects ticks outside its range, so the ticks go through Clamp
        // with both bounds before construction.
        result = new TimeOnly(value.Ticks.Clamp(ticks2, ticks3));
        return true;
    }
}
