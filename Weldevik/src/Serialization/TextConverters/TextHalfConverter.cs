/*
 * Parses and formats Half with invariant culture, and a parse failure reads as zero. Only finite
 * values count as JSON-compatible, so NaN and both infinities are reported as not compatible.
 */
using System;
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextHalfConverter : BaseTextNumberConverter<Half>
    {
        protected override Half FromString(string value)
        {
            if (!Half.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out Half result)) return default;
            return result;
        }

        protected override string ToString(Half value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(Half value)
        {
            return Half.IsFinite(value);
        }
    }
}
