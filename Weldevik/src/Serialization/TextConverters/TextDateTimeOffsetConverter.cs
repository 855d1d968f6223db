/*
 * Writes DateTimeOffset in "O" round-trip form, which includes the offset, and parses it back with
 * invariant culture and RoundtripKind. Text that does not parse yields default. The local and
 * universal conversions keep the same instant and change only the offset attached to it.
 */
using System;
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextDateTimeOffsetConverter : BaseTextTimeConverter<DateTimeOffset>
    {
        protected override DateTimeOffset FromString(string value)
        {
            if (!DateTimeOffset.TryParse(
                value,
                CultureInfo.InvariantCulture,
                DateTimeStyles.RoundtripKind,
                out var result)) return default;
            return result;
        }

        protected override string ToString(DateTimeOffset value)
        {
            return value.ToString("O" /*ISO 8601*/, CultureInfo.InvariantCulture);
        }

        protected override DateTimeOffset ToLocalTime(DateTimeOffset value)
        {
            return value.ToLocalTime();
        }

        protected override DateTimeOffset ToUniversalTime(DateTimeOffset value)
        {
            return value.ToUniversalTime();
        }
    }
}
