using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="Guid"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextGuidConverter : BaseTextConverter<Guid>
    {
        /// <summary>
        /// Returns a <see cref="Guid"/> instance created from the provided JSON data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="jsonValue">The JSON data to parse.</param>
        /// <returns>A <see cref="Guid"/> instance.</returns>
        internal override Guid FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            // Only JSON strings are accepted; numbers, null or malformed text all become
            // Guid.Empty.
            if (jsonValue is JsonString json && Guid.TryParse(json.Value, out var value))
                return value;

            return Guid.Empty;
        }

        /// <summary>
        /// Returns JSON data representing the converted object.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="value">The object to convert.</param>
        /// <returns>JSON data representing the object.</returns>
        internal override JsonValue ToJson(JsonSerializationInfo info, Guid value)
        {
            // "D" gives the hyphenated 36-character form, for example
            // 00000000-0000-0000-0000-000000000000, which Guid.TryParse accepts back.
            return new JsonString(value.ToString("D"));
        }

        /// <summary>
        /// Returns a <see cref="Guid"/> instance created from the provided XML data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <returns>A <see cref="Guid"/> instance.</returns>
        internal override Guid FromXml(XmlSerializationInfo info)
        {
            // Malformed or empty element text yields Guid.Empty rather than an exception.
            if (Guid.TryParse(info.Element.Value, out var value))
                return value;

            return Guid.Empty;
        }

        /// <summary>
        /// Serializes the provided object to XML data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="value">The object to convert.</param>
        internal override void ToXml(XmlSerializationInfo info, Guid value)
        {
            // XML uses the same "D" form as JSON, so both formats share one text representation.
            var xml = value.ToString("D");
            info.Element.Value = xml;
        }
    }
}
