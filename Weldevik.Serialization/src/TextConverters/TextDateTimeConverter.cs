using Weldevik.Serialization.TextConverters;
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="DateTime"/> to and from
    /// string, JSON and XML data, serializing them as ISO 8601 strings.
    /// </summary>
    /// <example>2010-08-28T19:19:34+02:00</example>
    internal class TextDateTimeConverter : BaseTextTimeConverter<DateTime>
    {
        /// <summary>
        /// Unparseable text yields default(DateTime) instead of throwing, so a malformed value
        /// deserializes silently as the minimum date.
        /// </summary>
        protected override DateTime FromString(string value)
        {
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind,
                out var dateTime)
                ? dateTime
                : default;
        }

        protected override string ToString(DateTime value)
        {
            // The round-trip "O" format keeps the Kind and full tick precision, which
            // RoundtripKind parsing restores.
            return value.ToString("O", CultureInfo.InvariantCulture);
        }

        protected override DateTime ToLocalTime(DateTime value)
        {
            return value.ToLocalTime();
        }

        protected override DateTime ToUniversalTime(DateTime value)
        {
            return value.ToUniversalTime();
        }
    }
}
