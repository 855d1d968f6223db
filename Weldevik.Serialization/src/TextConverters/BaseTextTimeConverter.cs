/*
 * Base for date and time converters that read and write text and shift values to the DateTimeKind
 * configured for the member being serialized. Each of the four members asks SerializationHelper
 * for the kind of info.Member, then runs ConvertTo after parsing on read and before formatting on
 * write, so both the stored text and the returned value follow that kind. Subclasses supply
 * parsing, formatting and the two time-zone shifts.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal abstract class BaseTextTimeConverter<T> : BaseTextConverter<T>
{
    internal sealed override T? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        var kind = SerializationHelper.GetDateTimeKind(info.Member);

        if (jsonValue is JsonString jsonString)
        {
            var value = FromString(jsonString.Value);
            return ConvertTo(value, kind);
        }

        // Only JSON strings are accepted; a number or any other kind yields default(T) without
        // conversion.
        return default;
    }

    internal sealed override JsonValue ToJson(JsonSerializationInfo info, T? value)
    {
        var kind = SerializationHelper.GetDateTimeKind(info.Member);
        value = ConvertTo(value, kind);

        var text = ToString(value);
        return new JsonString(text);
    }

    internal sealed override T? FromXml(XmlSerializationInfo info)
    {
        var kind = SerializationHelper.GetDateTimeKind(info.Member);

        var text = info.Element.Value;
        var value = FromString(text);
        return ConvertTo(value, kind);
    }

    internal sealed override void ToXml(XmlSerializationInfo info, T? value)
    {
        var kind = SerializationHelper.GetDateTimeKind(info.Member);
        value = ConvertTo(value, kind);

        info.Element.Value = ToString(value) ?? string.Empty;
    }

    protected abstract T? FromString(string value);
    protected abstract string? ToString(T? value);
    protected abstract T? ToLocalTime(T? value);
    protected abstract T? ToUniversalTime(T? value);

    /// <summary>
    /// Utc picks ToUniversalTime and Local picks ToLocalTime; Unspecified, or a null value, comes
    /// back unchanged.
    /// </summary>
    private T? ConvertTo(T? value, DateTimeKind kind)
    {
        if (value != null)
        {
            if (kind == DateTimeKind.Utc)
            {
                return ToUniversalTime(value);
            }

            if (kind == DateTimeKind.Local)
            {
                return ToLocalTime(value);
            }
        }

        // No value or DateTimeKind.Unspecified
        return value;
    }
}
