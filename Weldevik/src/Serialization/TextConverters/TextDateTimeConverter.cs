/*
 * Writes DateTime with the "O" round-trip format and parses with RoundtripKind, so the Kind
 * written into the text (UTC, local or unspecified) is restored on read. Text that fails to parse
 * yields default(DateTime). ToLocalTime and ToUniversalTime delegate to DateTime, which shifts the
 * value according to its Kind.
 */
using System;
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextDateTimeConverter : BaseTextTimeConverter<DateTime>
    {
        protected override DateTime FromString(string value)
        {
            if (!DateTime.TryParse(
                value,
                CultureInfo.InvariantCulture,
                DateTimeStyles.RoundtripKind,
                out var result)) return default;
            return result;
        }

        protected override string ToString(DateTime value)
        {
            return value.ToString("O" /*ISO 8601*/, CultureInfo.InvariantCulture);
        }

        protected override DateTime ToLocalTime(DateTime value)
        {
            return value.ToLocalTime();
        }

        protected override DateTime ToUniversalTime(DateTime value)
        {
            return value.ToUniversalTime();
        }
    }
}
