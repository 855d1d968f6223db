/*
 * Stores an Enumeration subclass by its Name, as a JSON string or as XML element text, and
 * resolves it on read through Enumeration.GetEnumerationByName for T. A JSON value that is not a
 * string passes a null name to that lookup.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextEnumerationConverter<T> : BaseTextConverter<T>
        where T : Enumeration
    {
        internal override T FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            var name = (jsonValue as JsonString)?.Value;
            return (T)Enumeration.GetEnumerationByName(typeof(T), name);
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, T value)
        {
            return new JsonString(value.Name);
        }

        internal override T FromXml(XmlSerializationInfo info)
        {
            var name = info.Element.Value;
            return (T)Enumeration.GetEnumerationByName(typeof(T), name);
        }

        internal override void ToXml(XmlSerializationInfo info, T value)
        {
            info.Element.Value = value.Name;
        }
    }
}
