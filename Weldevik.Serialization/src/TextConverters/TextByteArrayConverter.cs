/*
 * Byte arrays are written as the text StringUtils.ToBase64String produces, in a JSON string or as
 * XML element content, and read back through StringUtils.FromBase64String. JSON input may instead
 * be an array of numbers, each taken as one byte.
 */
using System.Numerics;
using Weldevik.IO;
using Weldevik.Internal;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal class TextByteArrayConverter : BaseTextConverter<byte[]>
{
    internal override byte[]? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is JsonString jsonString)
        {
            return StringUtils.FromBase64String(jsonString.Value);
        }

        if (jsonValue is JsonArray jsonArray)
        {
            var b = new ByteArrayBuilder();

            // Each element is cast to JsonNumber, converted with ToByte and appended in order.
            foreach (var j in jsonArray)
            {
                var result = ((JsonNumber)j).ToByte();
                b.Append(result);
            }

            return b.ToArray();
        }

        // Any other JSON kind reads as null.
        return null;
    }

    /// <summary>
    /// value is not null here because the base class writes null itself before calling this.
    /// </summary>
    internal override JsonValue ToJson(JsonSerializationInfo info, byte[] value)
    {
        var result = StringUtils.ToBase64String(value);
        return new JsonString(result);
    }

    internal override byte[]? FromXml(XmlSerializationInfo info)
    {
        var text = info.Element.Value;
        var result = StringUtils.FromBase64String(text);
        return result;
    }

    internal override void ToXml(XmlSerializationInfo info, byte[] value)
    {
        var text = StringUtils.ToBase64String(value);
        info.Element.Value = text;
    }
}
