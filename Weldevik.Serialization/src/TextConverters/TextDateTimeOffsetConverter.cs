using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="DateTimeOffset"/> to and from
    /// string, JSON and XML data, serializing them as ISO 8601 strings.
    /// </summary>
    /// <example>2010-08-28T19:19:34+02:00</example>
    internal class TextDateTimeOffsetConverter : BaseTextTimeConverter<DateTimeOffset>
    {
        /// <summary>
        /// Unparseable text yields default(DateTimeOffset) rather than an exception.
        /// </summary>
        protected override DateTimeOffset FromString(string value)
        {
            return DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind,
                out var dateTimeOffset)
                ? dateTimeOffset
                : default;
        }

        protected override string ToString(DateTimeOffset value)
        {
            // The "O" format writes the offset, for example "+02:00", so parsing restores the same
            // instant and offset.
            return value.ToString("O", CultureInfo.InvariantCulture);
        }

        protected override DateTimeOffset ToLocalTime(DateTimeOffset value)
        {
            return value.ToLocalTime();
        }

        protected override DateTimeOffset ToUniversalTime(DateTimeOffset value)
        {
            return value.ToUniversalTime();
        }
    }
}
