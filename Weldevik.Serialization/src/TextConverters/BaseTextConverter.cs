/*
 * Base for typed converters that turn a value of T into JSON values or XML element content and
 * back. The untyped ITextConverter members take and return object and deal with null in one place:
 * JSON null reads as default(T), a null-marked XML element reads as null, and a null value is
 * written as JSON null or marks the element null. Every non-null value is cast to T and handed to
 * the four abstract typed members that subclasses implement.
 */
using Weldevik.Serialization.Internal;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal abstract class BaseTextConverter<T> : InternalSerializer, ITextConverter
{
    public Type ConversionType => typeof(T);

    object? ITextConverter.FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is JsonNull)
        {
            return default(T);
        }

        return FromJson(info, jsonValue);
    }

    JsonValue ITextConverter.ToJson(JsonSerializationInfo info, object? value)
    {
        if (value == null)
        {
            return JsonNull.Value;
        }

        // The cast throws InvalidCastException when value is not a T.
        return ToJson(info, (T)value);
    }

    object? ITextConverter.FromXml(XmlSerializationInfo info)
    {
        if (XmlSerializationHelper.IsNull(info.Element))
        {
            return null;
        }

        return FromXml(info);
    }

    void ITextConverter.ToXml(XmlSerializationInfo info, object? value)
    {
        if (value == null)
        {
            XmlSerializationHelper.SetNull(info.Element);
            return;
        }

        ToXml(info, (T)value);
    }

    protected static ITextConverter GetConverter(Type type)
    {
        return TextConverterFactory.GetConverter(type, true)!;
    }

    /// <summary>
    /// Throws InvalidCastException if the converter the factory returns for TType does not derive
    /// from BaseTextConverter&lt;TType&gt;.
    /// </summary>
    protected static BaseTextConverter<TType> GetConverter<TType>()
    {
        return (BaseTextConverter<TType>)GetConverter(typeof(TType));
    }

    internal abstract T? FromJson(JsonSerializationInfo info, JsonValue jsonValue);

    internal abstract JsonValue ToJson(JsonSerializationInfo info, T? value);

    internal abstract T? FromXml(XmlSerializationInfo info);

    internal abstract void ToXml(XmlSerializationInfo info, T? value);
}
