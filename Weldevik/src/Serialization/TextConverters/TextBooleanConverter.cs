/*
 * Boolean converter. JSON uses boolean tokens, and XML uses the text "True" or "False". Reading is
 * lenient: anything other than a JSON true or parsable true text becomes false.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal class TextBooleanConverter : BaseTextConverter<bool>
{
    #region Methods

    internal override bool FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        => jsonValue is JsonBoolean jsonBoolean && jsonBoolean.Value;

    internal override JsonValue ToJson(JsonSerializationInfo info, bool value)
        => new JsonBoolean(value);

    /// <summary>
    /// bool.TryParse ignores case, so "TRUE" reads as true. Text such as "yes" or "1" reads as
    /// false.
    /// </summary>
    internal override bool FromXml(XmlSerializationInfo info)
        => bool.TryParse(info.Element.Value, out var result) && result;

    internal override void ToXml(XmlSerializationInfo info, bool value)
    {
        var stringifiedValue = value ? bool.TrueString : bool.FalseString;
        info.Element.Value = stringifiedValue;
    }

    #endregion
}
