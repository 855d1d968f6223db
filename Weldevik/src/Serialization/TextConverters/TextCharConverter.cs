/*
 * Converts a single char for JSON and XML. JSON input may be a string or a number taken as a
 * UTF-16 code unit. Any other JSON value, and empty or missing XML text, reads as '\0'.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextCharConverter : BaseTextConverter<char>
    {
        internal override char FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            if (jsonValue is JsonString jsonString)
            {
                return jsonString.ToChar();
            }

            if (jsonValue is JsonNumber jsonNumber)
            {
                // The number is read as a 16-bit unsigned value, the same width as char, so 65
                // becomes 'A'.
                var charValue = jsonNumber.ToUInt16();
                return (char)charValue;
            }

            return '\0';
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, char value)
        {
            return new JsonString(value);
        }

        internal override char FromXml(XmlSerializationInfo info)
        {
            var stringValue = info.Element.Value;
            if (string.IsNullOrEmpty(stringValue)) return '\0';

            // Only the first character is kept, so "abc" reads as 'a'.
            var value = stringValue[0];
            return value;
        }

        internal override void ToXml(XmlSerializationInfo info, char value)
        {
            var stringValue = new string(value, 1);
            info.Element.Value = stringValue;
        }
    }
}
