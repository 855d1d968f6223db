/*
 * Base for date and time converters. Every read and write looks up the DateTimeKind set for the
 * member being serialized. Values are converted to UTC or local time through the subclass hooks
 * after parsing and before formatting. The text format itself comes from the subclass's FromString
 * and ToString.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal abstract class BaseTextTimeConverter<T> : BaseTextConverter<T>
{
    #region Methods (Abstract)

    protected abstract T FromString(string value);
    protected abstract string ToString(T value);

    protected abstract T ToLocalTime(T value);
    protected abstract T ToUniversalTime(T value);

    #endregion

    #region Methods (Protected Override)

    internal sealed override T FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        // The kind depends on the member in info, so two members of the same type can be stored
        // differently.
        var dateTimeKind = SerializationHelper.GetDateTimeKind(info.Member);

        if (jsonValue is JsonString jsonStringValue)
        {
            var dateTime = FromString(jsonStringValue.Value);
            return ConvertTo(dateTime, dateTimeKind);
        }

        // Non-string JSON, including numbers, gives default(T) without any conversion.
        return default!;
    }

    internal sealed override JsonValue ToJson(JsonSerializationInfo info, T value)
    {
        var dateTimeKind = SerializationHelper.GetDateTimeKind(info.Member);
        // The conversion happens before formatting, so the written text already reflects the
        // member's kind.
        value = ConvertTo(value, dateTimeKind);

        string stringValue = ToString(value);
        return new JsonString(stringValue);
    }

    internal sealed override T FromXml(XmlSerializationInfo info)
    {
        var dateTimeKind = SerializationHelper.GetDateTimeKind(info.Member);

        var dateTime = FromString(info.Element.Value);
        return ConvertTo(dateTime, dateTimeKind);
    }

    internal sealed override void ToXml(XmlSerializationInfo info, T value)
    {
        var dateTimeKind = SerializationHelper.GetDateTimeKind(info.Member);
        value = ConvertTo(value, dateTimeKind);

        string stringValue = ToString(value);
        info.Element.Value = stringValue;
    }

    /// <summary>
    /// Utc calls ToUniversalTime and Local calls ToLocalTime. Unspecified, or any other value,
    /// returns the input unchanged.
    /// </summary>
    private T ConvertTo(T value, DateTimeKind kind)
    {
        return kind switch
        {
            DateTimeKind.Utc => ToUniversalTime(value),
            DateTimeKind.Local => ToLocalTime(value),
            _ => value,
        };
    }

    #endregion
}
