/*
 * Shared JSON and XML handling for numeric types; subclasses supply only parsing, formatting and
 * the choice of whether a value may be written as a bare JSON number. Reading accepts a JSON
 * number, converted through ToObject, or a quoted number parsed by FromString, and any other JSON
 * kind yields default.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal abstract class BaseTextNumberConverter<T> : BaseTextConverter<T>
{
    internal sealed override T? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is JsonNumber jsonNumber)
        {
            return (T)jsonNumber.ToObject(typeof(T))!;
        }

        if (jsonValue is JsonString jsonString)
        {
            return FromString(jsonString.Value);
        }

        return default;
    }

    internal sealed override JsonValue ToJson(JsonSerializationInfo info, T? value)
    {
        // Values that IsJsonCompatible rejects are written as JSON strings from ToString, which
        // FromJson can still read back through FromString.
        if (value != null && IsJsonCompatible(value))
        {
            return new JsonNumber(value);
        }

        var text = ToString(value);
        return new JsonString(text);
    }

    internal override T? FromXml(XmlSerializationInfo info)
    {
        var text = info.Element.Value;
        return FromString(text);
    }

    internal sealed override void ToXml(XmlSerializationInfo info, T? value)
    {
        info.Element.Value = ToString(value) ?? string.Empty;
    }

    protected abstract T? FromString(string value);

    protected abstract string? ToString(T? value);

    protected abstract bool IsJsonCompatible(T? value);
}
