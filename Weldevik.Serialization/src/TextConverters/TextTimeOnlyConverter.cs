/*
 * Converts TimeOnly values through DateTime text in the round-trip "O" format and keeps only the
 * time of day; the local and universal conversions return the value unchanged because a time of
 * day has no date or offset to shift.
 */
namespace Weldevik.Serialization.TextConverters;

using System.Globalization;

internal class TextTimeOnlyConverter : BaseTextTimeConverter<TimeOnly>
{
    protected override TimeOnly FromString(string value)
    {
        // Unparsable text gives midnight, the default TimeOnly.
        if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime result))
        {
            return TimeOnly.FromDateTime(result);
        }

        return default;
    }
    protected override string ToString(TimeOnly value)
    {
        // new DateTime(ticks) places the time on the first day of year one, so 13:45 is written as
        // 0001-01-01T13:45:00.0000000, and FromString drops the date again.
        DateTime dateTime = new(value.Ticks);
        return dateTime.ToString("O", CultureInfo.InvariantCulture);
    }
    protected override TimeOnly ToLocalTime(TimeOnly value)
    {
        return value;
    }
    protected override TimeOnly ToUniversalTime(TimeOnly value)
    {
        return value;
    }
}
