/*
 * Reads longs with NumberStyles.Any and invariant culture, which allows a decimal point only with
 * a zero fraction: "5.0" gives 5, while "5.5" fails and gives 0. Values are written with "G" and
 * all count as JSON-compatible.
 */
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextInt64Converter : BaseTextNumberConverter<long>
    {
        protected override long FromString(string value)
        {
            if (!long.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)) return 0;
            return result;
        }

        protected override string ToString(long value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(long value)
        {
            return true;
        }
    }
}
