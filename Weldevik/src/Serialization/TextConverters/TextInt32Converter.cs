/*
 * Reads ints with NumberStyles.Any and invariant culture, returning 0 for invalid or overflowing
 * text such as "3000000000". Values are written with "G", and every value counts as
 * JSON-compatible.
 */
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextInt32Converter : BaseTextNumberConverter<int>
    {
        protected override int FromString(string value)
        {
            if (!int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)) return 0;
            return result;
        }

        protected override string ToString(int value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(int value)
        {
            return true;
        }
    }
}
