using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="Int32"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextInt32Converter : BaseTextNumberConverter<int>
    {
        protected override int FromString(string value)
        {
            // Overflowing or malformed input yields 0; NumberStyles.Any also accepts forms like
            // "1,000".
            return int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)
                ? result
                : default;
        }

        protected override string ToString(int value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(int value)
        {
            // Every int fits a JSON number exactly.
            return true;
        }
    }
}
