/*
 * Parses Int128 with NumberStyles.Any and invariant culture, giving zero on failure or overflow,
 * and writes with "G". Every value is reported JSON-compatible, including values beyond the range
 * a double can hold exactly.
 */
using System;
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextInt128Converter : BaseTextNumberConverter<Int128>
    {
        protected override Int128 FromString(string value)
        {
            if (!Int128.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)) return default;
            return result;
        }

        protected override string ToString(Int128 value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(Int128 value)
        {
            return true;
        }
    }
}
