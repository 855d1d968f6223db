using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="Decimal"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextDecimalConverter : BaseTextNumberConverter<decimal>
    {
        protected override decimal FromString(string value)
        {
            // NumberStyles.Any accepts signs, thousands separators, exponents and currency
            // symbols; failed parsing yields zero rather than throwing.
            return decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)
                ? result
                : decimal.Zero;
        }

        protected override string ToString(decimal value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Every decimal is finite, so it can always be written as a JSON number.
        /// </summary>
        protected override bool IsJsonCompatible(decimal value)
        {
            return true;
        }
    }
}
