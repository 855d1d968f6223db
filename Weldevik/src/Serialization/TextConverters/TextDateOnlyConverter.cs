/*
 * Stores a DateOnly as the "O" round-trip string of midnight on that date. Reading parses
 * invariant date-time text and keeps only the date part, and unparsable text yields default. The
 * local and universal conversions return the value unchanged, because a DateOnly carries no time
 * zone to shift.
 */
using System;
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextDateOnlyConverter : BaseTextTimeConverter<DateOnly>
    {
        protected override DateOnly FromString(string value)
        {
            if (!DateTime.TryParse(
                value,
                CultureInfo.InvariantCulture,
                DateTimeStyles.RoundtripKind,
                out var result)) return default;
            return DateOnly.FromDateTime(result);
        }

        protected override string ToString(DateOnly value)
        {
            return value.ToDateTime(TimeOnly.MinValue).ToString("O", CultureInfo.InvariantCulture);
        }

        protected override DateOnly ToLocalTime(DateOnly value)
        {
            return value;
        }

        protected override DateOnly ToUniversalTime(DateOnly value)
        {
            return value;
        }
    }
}
