using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="Int16"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextInt16Converter : BaseTextNumberConverter<short>
    {
        protected override short FromString(string value)
        {
            // Out-of-range input such as "40000" fails to parse and yields 0.
            return short.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)
                ? result
                : default;
        }

        protected override string ToString(short value)
        {
            // "G" with the invariant culture writes plain digits with no group separators.
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(short value)
        {
            return true;
        }
    }
}
