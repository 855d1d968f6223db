/*
 * Parses and formats bytes with invariant culture. Text that fails to parse, including
 * out-of-range input such as "300", reads as 0, and every byte counts as JSON-compatible.
 */
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextByteConverter : BaseTextNumberConverter<byte>
    {
        protected override byte FromString(string value)
        {
            if (!byte.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)) return 0;
            return result;
        }

        protected override string ToString(byte value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(byte value)
        {
            return true;
        }
    }
}
