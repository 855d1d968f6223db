/*
 * Base for converters whose values are always written as text. JSON output is always a JsonString.
 * Reading accepts any JSON value and hands its text to FromString. XML stores the same string in
 * the element value.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal abstract class BaseTextStringConverter<T> : BaseTextConverter<T>
{
    #region Methods (Abstract)

    protected abstract T FromString(string value);
    protected abstract string ToString(T value);

    #endregion

    #region Methods (Protected Override)

    internal sealed override T FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is JsonString jsonStringValue)
        {
            return FromString(jsonStringValue.Value);
        }

        // A non-string token is read through its ToString text. A null jsonValue passes null to
        // FromString.
        return FromString(jsonValue?.ToString()!);
    }

    internal sealed override JsonValue ToJson(JsonSerializationInfo info, T value)
    {
        string stringValue = ToString(value);
        return new JsonString(stringValue);
    }

    internal sealed override T FromXml(XmlSerializationInfo info)
    {
        return FromString(info.Element.Value);
    }

    internal sealed override void ToXml(XmlSerializationInfo info, T value)
    {
        var stringifiedValue = ToString(value);

        // A null or empty string leaves the element as it was, so reading it back gives FromString
        // whatever text the element already had.
        if (!string.IsNullOrEmpty(stringifiedValue))
        {
            info.Element.Value = stringifiedValue;
        }
    }

    #endregion
}
