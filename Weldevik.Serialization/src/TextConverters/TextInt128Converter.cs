using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="Int128"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextInt128Converter : BaseTextNumberConverter<Int128>
    {
        protected override Int128 FromString(string value)
        {
            // Values beyond the Int128 range or malformed text yield 0 rather than throwing.
            return Int128.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)
                ? result
                : default;
        }

        protected override string ToString(Int128 value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(Int128 value)
        {
            // Always reported as JSON-compatible, even for values beyond what double-based JSON
            // readers represent exactly.
            return true;
        }
    }
}
