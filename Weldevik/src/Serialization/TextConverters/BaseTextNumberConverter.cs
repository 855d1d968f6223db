/*
 * Base for numeric converters. A JSON value is read from either a number token or a string token.
 * On writing, values that IsJsonCompatible accepts become JSON numbers and all others become
 * strings. XML always uses the subclass's string form.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal abstract class BaseTextNumberConverter<T> : BaseTextConverter<T>
{
    #region Methods (Abstract)

    protected abstract T? FromString(string value);
    protected abstract string ToString(T value);

    protected abstract bool IsJsonCompatible(T value);

    #endregion

    #region Methods (Protected Override)

    internal sealed override T FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is JsonNumber jsonNumber)
        {
            // The number token converts itself to T. The string form is used only when the JSON
            // holds a string.
            return (T)jsonNumber.ToObject(typeof(T));
        }

        if (jsonValue is JsonString jsonString)
        {
            return FromString(jsonString.Value);
        }

        // Any other JSON kind, such as a boolean or an array, yields the default, for example 0.
        return default!;
    }

    internal sealed override JsonValue ToJson(JsonSerializationInfo info, T value)
    {
        if (IsJsonCompatible(value))
        {
            return new JsonNumber(value);
        }

        string stringValue = ToString(value);
        return new JsonString(stringValue);
    }

    /// <summary>
    /// Unlike the other overrides this one is not sealed, so a subclass can replace how XML is
    /// read.
    /// </summary>
    internal override T FromXml(XmlSerializationInfo info)
    {
        string stringValue = info.Element.Value;
        return FromString(stringValue);
    }

    internal sealed override void ToXml(XmlSerializationInfo info, T value)
    {
        var stringifiedValue = ToString(value);
        info.Element.Value = stringifiedValue;
    }

    #endregion
}
