/*
 * Writes TimeSpan values in the invariant constant format and reads them back from that text or
 * from a tick count, falling back to zero.
 */
namespace Weldevik.Serialization.TextConverters;

using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;
using System.Globalization;

internal class TextTimeSpanConverter : BaseTextConverter<TimeSpan>
{
    internal override TimeSpan FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is JsonString jsonString)
        {
            // A string that fails to parse falls through and, not being a number, yields zero.
            if (TimeSpan.TryParse(jsonString.Value, CultureInfo.InvariantCulture, out TimeSpan result))
            {
                return result;
            }
        }

        if (jsonValue is JsonNumber jsonNumber)
        {
            // A JSON number is taken as ticks, so 10000000 reads as one second.
            return new TimeSpan(jsonNumber.ToInt64());
        }

        return default;
    }
    internal override JsonValue ToJson(JsonSerializationInfo info, TimeSpan value)
    {
        // A null format gives the constant format: one day, two hours, three minutes and four
        // seconds is written as 1.02:03:04.
        return new JsonString(value.ToString(null, CultureInfo.InvariantCulture));
    }

    internal override TimeSpan FromXml(XmlSerializationInfo info)
    {
        string s = info.Element.Value;
        if (TimeSpan.TryParse(s, CultureInfo.InvariantCulture, out TimeSpan result))
        {
            return result;
        }

        // XML text that is not TimeSpan text is tried as a tick count before falling back to zero.
        if (long.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out long result2))
        {
            return new TimeSpan(result2);
        }

        return default;
    }
    internal override void ToXml(XmlSerializationInfo info, TimeSpan value)
    {
        string s = value.ToString(null, CultureInfo.InvariantCulture);
        info.Element.Value = s;
    }
}
