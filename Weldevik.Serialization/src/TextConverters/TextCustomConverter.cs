/*
 * Adapts an optional IStringConverter so it can serve as an ITextConverter for any type. JSON null
 * or a null-marked XML element reads as null, and a null value writes JSON null or marks the
 * element null. Non-null values pass through the string converter's FromString and ToString.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal class TextCustomConverter : ITextConverter
{
    private readonly Type _conversionType;
    private readonly IStringConverter? _stringConverter;

    public TextCustomConverter(Type conversionType, IStringConverter? stringConverter)
    {
        _conversionType = conversionType;
        _stringConverter = stringConverter;
    }

    public Type ConversionType => _conversionType;

    public object? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is JsonNull)
        {
            return null;
        }

        if (_stringConverter != null)
        {
            // Every JSON kind is handed over as the text its ToString returns.
            var text = jsonValue.ToString();
            return _stringConverter.FromString(text);
        }

        // With no string converter, reading yields whatever GetDefaultValue returns for the
        // conversion type.
        return _conversionType.GetDefaultValue();
    }

    public JsonValue ToJson(JsonSerializationInfo info, object? value)
    {
        if (value == null)
        {
            return JsonNull.Value;
        }

        if (_stringConverter != null)
        {
            var text = _stringConverter.ToString(value);
            return new JsonString(text);
        }

        // Without a string converter there is nothing to format, so non-null values also become
        // JSON null.
        return JsonNull.Value;
    }

    public object? FromXml(XmlSerializationInfo info)
    {
        if (XmlSerializationHelper.IsNull(info.Element))
        {
            return null;
        }

        if (_stringConverter != null)
        {
            var text = info.Element.Value;
            return _stringConverter.FromString(text);
        }

        return _conversionType.GetDefaultValue();
    }

    public void ToXml(XmlSerializationInfo info, object? value)
    {
        if (value == null)
        {
            XmlSerializationHelper.SetNull(info.Element);
            return;
        }

        // Without a string converter the element is left as it is.
        if (_stringConverter != null)
        {
            info.Element.Value = _stringConverter.ToString(value) ?? string.Empty;
        }
    }
}
