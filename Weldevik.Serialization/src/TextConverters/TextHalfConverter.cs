using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="Half"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextHalfConverter : BaseTextNumberConverter<Half>
    {
        protected override Half FromString(string value)
        {
            // Failed parsing yields default, which is zero.
            return Half.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)
                ? result
                : default;
        }

        protected override string ToString(Half value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(Half value)
        {
            // Infinities and NaN cannot be JSON numbers.
            return Half.IsFinite(value);
        }
    }
}
