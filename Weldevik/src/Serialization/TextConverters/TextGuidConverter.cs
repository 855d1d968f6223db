/*
 * Writes Guids in the "D" format, 32 hex digits in hyphen-separated groups of 8-4-4-4-12, for both
 * JSON and XML. Reading accepts any format that Guid.TryParse understands. A JSON value that is
 * not a string, or text that does not parse, reads as Guid.Empty.
 */
using System;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextGuidConverter : BaseTextConverter<Guid>
    {
        internal override Guid FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            if (jsonValue is JsonString jsonString)
            {
                if (Guid.TryParse(jsonString.Value, out var result)) return result;
            }

            return default;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, Guid value)
        {
            return new JsonString(value.ToString("D"));
        }

        internal override Guid FromXml(XmlSerializationInfo info)
        {
            if (Guid.TryParse(info.Element.Value, out var result)) return result;
            return default;
        }

        internal override void ToXml(XmlSerializationInfo info, Guid value)
        {
            var stringValue = value.ToString("D");
            info.Element.Value = stringValue;
        }
    }
}
