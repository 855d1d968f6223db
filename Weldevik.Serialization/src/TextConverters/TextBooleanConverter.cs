/*
 * Maps booleans to JSON true and false and to the XML text "True" or "False".
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal class TextBooleanConverter : BaseTextConverter<bool>
{
    internal override bool FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        // Only a JSON boolean counts; a string such as "true", or a number, reads as false.
        return jsonValue is JsonBoolean jsonBoolean && jsonBoolean.Value;
    }

    internal override JsonValue ToJson(JsonSerializationInfo info, bool value)
    {
        return new JsonBoolean(value);
    }

    internal override bool FromXml(XmlSerializationInfo info)
    {
        // bool.TryParse ignores case and surrounding whitespace; text it cannot parse reads as
        // false.
        return bool.TryParse(info.Element.Value, out var result) && result;
    }

    internal override void ToXml(XmlSerializationInfo info, bool value)
    {
        var text = value ? bool.TrueString : bool.FalseString;
        info.Element.Value = text;
    }
}
