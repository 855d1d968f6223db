/*
 * Serializes Enumeration values by their Name, in JSON as a string and in XML as element text.
 * Reading looks the name up with Enumeration.GetEnumerationByName for the closed type T.
 */
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="Enumeration"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextEnumerationConverter<T> : BaseTextConverter<T>
        where T : Enumeration?
    {
        internal override T FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            // A JSON value that is not a string gives a null name, and the lookup receives that
            // null.
            var jsonString = (jsonValue as JsonString)?.Value;

            return (T) Enumeration.GetEnumerationByName(typeof(T), jsonString);
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, T value)
        {
            // A null value is written as a JsonString built from a null name.
            return new JsonString(((Enumeration?) value)?.Name);
        }

        internal override T FromXml(XmlSerializationInfo info)
        {
            var xmlString = info.Element.Value;

            return (T) Enumeration.GetEnumerationByName(typeof(T), xmlString);
        }

        internal override void ToXml(XmlSerializationInfo info, T value)
        {
            // A null value leaves the element empty, which is then read back as the element's
            // empty text.
            if (value is not null)
                info.Element.Value = ((Enumeration) value).Name;
        }
    }
}
