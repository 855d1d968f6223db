/*
 * Converts TimeZoneInfo values to and from the platform's serialized string form.
 */
namespace Weldevik.Serialization.TextConverters;

internal class TextTimeZoneInfoConverter : BaseTextStringConverter<TimeZoneInfo>
{
    protected override TimeZoneInfo FromString(string value)
    {
        // Null or empty text gives null instead of reaching the parser.
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }

        // Malformed text makes FromSerializedString throw rather than return null.
        return TimeZoneInfo.FromSerializedString(value);
    }
    protected override string ToString(TimeZoneInfo value)
    {
        return value?.ToSerializedString();
    }
}
