/*
 * Converts a single char, stored as a one-character string.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal class TextCharConverter : BaseTextConverter<char>
{
    internal override char FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is JsonString jsonString)
        {
            return jsonString.ToChar();
        }

        // A number is taken as a UTF-16 code unit, so 65 reads as 'A'.
        if (jsonValue is JsonNumber jsonNumber)
        {
            return (char)jsonNumber.ToUInt16();
        }

        // Any other JSON kind reads as '\0'.
        return '\0';
    }

    internal override JsonValue ToJson(JsonSerializationInfo info, char value)
    {
        return new JsonString(value);
    }

    internal override char FromXml(XmlSerializationInfo info)
    {
        var text = info.Element.Value;
        if (string.IsNullOrEmpty(text))
        {
            return '\0';
        }

        // Only the first character of the element text is kept; the check above makes '\0' the
        // result for empty or missing text.
        return text![0];
    }

    internal override void ToXml(XmlSerializationInfo info, char value)
    {
        var text = new string(value, 1);
        info.Element.Value = text;
    }
}
