/*
 * Reads shorts with NumberStyles.Any and invariant culture, so non-numeric text or text outside
 * -32768 to 32767 yields 0. Values are written with "G", and every value counts as
 * JSON-compatible.
 */
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextInt16Converter : BaseTextNumberConverter<short>
    {
        protected override short FromString(string value)
        {
            if (!short.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)) return 0;
            return result;
        }

        protected override string ToString(short value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(short value)
        {
            return true;
        }
    }
}
