/*
 * Base for types kept as plain text in both formats: subclasses map between T and a string, and
 * the sealed JSON and XML members wrap that pair.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal abstract class BaseTextStringConverter<T> : BaseTextConverter<T>
{
    internal sealed override T? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is JsonString jsonString)
        {
            return FromString(jsonString.Value);
        }

        // Non-string JSON values are passed to FromString as the text their ToString returns.
        return FromString(jsonValue.ToString());
    }

    internal sealed override JsonValue ToJson(JsonSerializationInfo info, T? value)
    {
        var text = ToString(value);
        return new JsonString(text);
    }

    internal sealed override T? FromXml(XmlSerializationInfo info)
    {
        var text = info.Element.Value;
        return FromString(text);
    }

    internal sealed override void ToXml(XmlSerializationInfo info, T? value)
    {
        var text = ToString(value);
        // A null or empty result leaves the element's value untouched rather than writing an empty
        // string.
        if (!string.IsNullOrEmpty(text))
        {
            info.Element.Value = text;
        }
    }

    protected abstract T? FromString(string value);

    protected abstract string? ToString(T? value);
}
