/*
 * Converts byte arrays to and from JSON and XML, writing Base64 text in both formats. When reading
 * JSON, either a Base64 string or an array of numbers is accepted, so a list of byte values also
 * loads. Any other JSON value reads as null. XML content is always decoded as Base64.
 */
using Weldevik.Internal;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextByteArrayConverter : BaseTextConverter<byte[]>
    {
        internal override byte[] FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            if (jsonValue is JsonString jsonString)
            {
                return StringHelper.FromBase64String(jsonString.Value);
            }

            if (jsonValue is JsonArray jsonArray)
            {
                var builder = new IO.ByteArrayBuilder();
                // The explicit JsonNumber type in the foreach makes C# cast each array element to
                // JsonNumber, and each element is turned into one byte through ToByte.
                foreach (JsonNumber jsonByte in jsonArray)
                {
                    builder.Append(jsonByte.ToByte());
                }
                return builder.ToArray();
            }

            return null;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, byte[] value)
        {
            return new JsonString(StringHelper.ToBase64String(value));
        }

        internal override byte[] FromXml(XmlSerializationInfo info)
        {
            return StringHelper.FromBase64String(info.Element.Value);
        }

        internal override void ToXml(XmlSerializationInfo info, byte[] value)
        {
            var stringValue = StringHelper.ToBase64String(value);
            info.Element.Value = stringValue;
        }
    }
}
