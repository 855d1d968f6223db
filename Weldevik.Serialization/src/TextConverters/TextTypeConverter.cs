/*
 * Writes Type values as names produced by InternalSerializer with the options' serialization
 * binder, and resolves those names back to types through the same binder.
 */
namespace Weldevik.Serialization.TextConverters;

using Weldevik.Serialization.Internal;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

internal class TextTypeConverter : BaseTextConverter<Type>
{
    internal override Type FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is JsonString jsonString)
        {
            return InternalSerializer.StringToType(info.Options.SerializationBinder, jsonString.Value, null);
        }

        // Non-string JSON values are resolved from their text form, and a null value passes null
        // on.
        return InternalSerializer.StringToType(info.Options.SerializationBinder, jsonValue?.ToString(), null);
    }
    internal override JsonValue ToJson(JsonSerializationInfo info, Type value)
    {
        return new JsonString(InternalSerializer.TypeToString(info.Options.SerializationBinder, value));
    }

    internal override Type FromXml(XmlSerializationInfo info)
    {
        return InternalSerializer.StringToType(info.Options.SerializationBinder, info.Element.Value, null);
    }
    internal override void ToXml(XmlSerializationInfo info, Type value)
    {
        string s = InternalSerializer.TypeToString(info.Options.SerializationBinder, value);
        // A null or empty name leaves the element's value as it was instead of writing an empty
        // one.
        if (!string.IsNullOrEmpty(s))
        {
            info.Element.Value = s;
        }
    }
}
