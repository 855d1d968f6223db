/*
 * Parses decimals with NumberStyles.Any and invariant culture, so "1,000.5" reads as 1000.5, and a
 * failure reads as zero. Every decimal counts as JSON-compatible because no decimal is NaN or
 * infinite.
 */
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextDecimalConverter : BaseTextNumberConverter<decimal>
    {
        protected override decimal FromString(string value)
        {
            if (!decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)) return decimal.Zero;
            return result;
        }

        protected override string ToString(decimal value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(decimal value)
        {
            return true;
        }
    }
}
