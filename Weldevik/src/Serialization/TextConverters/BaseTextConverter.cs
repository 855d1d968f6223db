/*
 * Bridges the untyped ITextConverter calls to the typed abstract methods that subclasses
 * implement. Each explicit interface method deals with null first: a C# null becomes JsonNull or
 * an XML null marker, and JsonNull or a null-marked element comes back as a default value. Only
 * non-null values reach the typed overrides. The protected helpers let subclasses get converters
 * for nested types from TextConverterFactory.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal abstract class BaseTextConverter<T> : BaseSerializer, ITextConverter
{
    #region Methods (Abstract)

    internal abstract T? FromJson(JsonSerializationInfo info, JsonValue jsonValue);
    internal abstract JsonValue ToJson(JsonSerializationInfo info, T value);

    internal abstract T? FromXml(XmlSerializationInfo info);
    internal abstract void ToXml(XmlSerializationInfo info, T value);

    #endregion

    #region Properties

    public Type ConversionType => typeof(T);

    #endregion

    #region Methods (Protected)

    /// <summary>
    /// Passes true, so an unsupported type makes the factory throw instead of returning null, which
    /// is why the result is marked non-null.
    /// </summary>
    protected static ITextConverter GetConverter(Type type)
        => TextConverterFactory.GetConverter(type, true)!;

    /// <summary>
    /// The cast throws if the converter resolved for TType does not derive from
    /// BaseTextConverter&lt;TType&gt;.
    /// </summary>
    protected static BaseTextConverter<TType> GetConverter<TType>()
        => (BaseTextConverter<TType>)GetConverter(typeof(TType));

    #endregion

    #region Methods (Private)

    #region FromJson

    object? ITextConverter.FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue == null || jsonValue is JsonNull)
        {
            // For value types this is the boxed default, for example 0 or false. For reference
            // types it is null.
            return default(T);
        }

        return FromJson(info, jsonValue);
    }

    #endregion

    #region ToJson

    JsonValue ITextConverter.ToJson(JsonSerializationInfo info, object? value)
    {
        if (Equals(value, null))
        {
            return JsonNull.Value;
        }

        return ToJson(info, (T)value!);
    }

    #endregion

    #region FromXml

    object? ITextConverter.FromXml(XmlSerializationInfo info)
    {
        // Unlike the JSON path, an XML null returns null rather than default(T), even when T is a
        // value type.
        if (XmlSerializationHelper.IsNull(info.Element))
        {
            return null;
        }

        return FromXml(info);
    }

    #endregion

    #region ToXml

    void ITextConverter.ToXml(XmlSerializationInfo info, object? value)
    {
        if (Equals(value, null))
        {
            XmlSerializationHelper.SetNull(info.Element);
            return;
        }

        ToXml(info, (T)value!);
    }

    #endregion

    #endregion
}
