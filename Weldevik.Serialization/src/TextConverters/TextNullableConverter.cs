/*
 * Converts Nullable<T> by delegating to the converter for T. In JSON, null becomes JsonNull and
 * JsonNull becomes null. XML has no null form here: null is written as default(T), and every read
 * returns a value.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="Nullable{T}"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    /// <typeparam name="T">The type of nullable to convert.</typeparam>
    internal class TextNullableConverter<T> : BaseTextConverter<T?>
        where T : struct
    {
        private readonly BaseTextConverter<T> _baseTextConverter = GetConverter<T>();

        internal override T? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            // Only a missing value or JsonNull gives null. Any other input goes to the base
            // converter, which returns a value even for bad input.
            return jsonValue is null or JsonNull
                ? default(T?)
                : _baseTextConverter.FromJson(info, jsonValue);
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, T? value)
        {
            return value is not null
                ? _baseTextConverter.ToJson(info, value.Value)
                : JsonNull.Value;
        }

        internal override T? FromXml(XmlSerializationInfo info)
        {
            // The base result always converts to a non-null T?, so an XML read never produces
            // null.
            return _baseTextConverter.FromXml(info);
        }

        internal override void ToXml(XmlSerializationInfo info, T? value)
        {
            // Null is written as default(T). For example, an int? holding null is written as 0 and
            // read back as 0.
            _baseTextConverter.ToXml(info, value ?? default);
        }
    }
}
