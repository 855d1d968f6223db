using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="Int64"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextInt64Converter : BaseTextNumberConverter<long>
    {
        protected override long FromString(string value)
        {
            // Overflow or malformed text yields 0 rather than throwing.
            return long.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)
                ? result
                : default;
        }

        protected override string ToString(long value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(long value)
        {
            // Reported compatible, although values beyond 2^53 lose precision in readers that
            // parse JSON numbers as double.
            return true;
        }
    }
}
