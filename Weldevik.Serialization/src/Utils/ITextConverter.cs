/*
 * Converts values of one type to and from JSON and XML, each direction given that format's
 * serialization info.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.Utils;

internal interface ITextConverter
{
    Type ConversionType { get; }

    object? FromJson(JsonSerializationInfo info, JsonValue jsonValue);

    JsonValue ToJson(JsonSerializationInfo info, object? value);

    object? FromXml(XmlSerializationInfo info);

    void ToXml(XmlSerializationInfo info, object? value);
}
