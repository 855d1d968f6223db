/*
 * Stores DateOnly as a midnight timestamp in round-trip text.
 */
using System.Globalization;

namespace Weldevik.Serialization.TextConverters;

internal class TextDateOnlyConverter : BaseTextTimeConverter<DateOnly>
{
    protected override DateOnly FromString(string value)
    {
        // The text is parsed as a DateTime and only its date part is kept; text that fails to
        // parse gives DateOnly's default.
        var roundtrip = DateTime.TryParse(
            value,
            CultureInfo.InvariantCulture,
            DateTimeStyles.RoundtripKind,
            out var d);

        if (roundtrip)
        {
            return DateOnly.FromDateTime(d);
        }

        return default;
    }

    protected override string ToString(DateOnly value)
    {
        // TimeOnly.MinValue gives midnight with an unspecified kind, so the "O" text ends in
        // T00:00:00.0000000 with no offset.
        return value.ToDateTime(TimeOnly.MinValue).ToString("O", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Dates carry no time zone, so both shifts return the value unchanged and the member's
    /// DateTimeKind has no effect.
    /// </summary>
    protected override DateOnly ToLocalTime(DateOnly value)
    {
        return value;
    }

    protected override DateOnly ToUniversalTime(DateOnly value)
    {
        return value;
    }
}
