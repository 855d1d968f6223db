/*
 * Stores a MemberInfo as two strings: its declaring type, named through the options' serialization
 * binder, and its member name. JSON uses an object with "Type" and "Member" keys, and XML uses
 * key/value pairs with the same keys. Reading resolves the type and then looks up a member of kind
 * T by that name. A missing type or member yields default.
 */
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;
using Weldevik.Serialization.Internal;
using System.Reflection;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting objects implementing <see cref="MemberInfo"/>
    /// to and from string, JSON and XML data.
    /// </summary>
    /// <typeparam name="T">The member info concrete type.</typeparam>
    internal class TextMemberInfoConverter<T> : BaseTextConverter<T>
        where T :
            MemberInfo
    {
        private const string TypeKey = "Type";
        private const string MemberKey = "Member";

        internal override T? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            if (jsonValue is JsonObject jsonObject)
            {
                var typeName = jsonObject.GetString(TypeKey);
                // typeof(object) is passed as the fallback type to StringToType. A null result
                // skips the lookup.
                var type = InternalSerializer.StringToType(info.Options.SerializationBinder, typeName, typeof(object));

                if (type is not null)
                    return (T?) type.GetMember(typeof(T), jsonObject.GetString(MemberKey));
            }

            return default;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, T value)
        {
            // A null value still writes an object, with both strings built from nulls.
            return new JsonObject
            {
                [TypeKey] = new JsonString(InternalSerializer.TypeToString(info.Options.SerializationBinder,
                    value?.DeclaringType)),
                [MemberKey] = new JsonString(value?.GetMemberName())
            };
        }

        internal override T? FromXml(XmlSerializationInfo info)
        {
            // The pairs are copied into a Dictionary with Add, so a key repeated in the XML throws
            // here.
            var keyvalues = XmlSerializationHelper.ReadKeyValuePairs<string, string>(info);
            var dictionary = new Dictionary<string, string>();

            foreach (var kvp in keyvalues)
                dictionary.Add(kvp.Key, kvp.Value);

            // A missing Type or Member entry returns default, like the JSON path.
            if (!dictionary.TryGetValue(TypeKey, out var typeName) || !dictionary.TryGetValue(MemberKey, out var memberName))
                return default;

            var type = InternalSerializer.StringToType(info.Options.SerializationBinder, typeName,
                typeof(object));

            if (type is not null)
                return (T?) type.GetMember(typeof(T), memberName);

            return default;
        }

        internal override void ToXml(XmlSerializationInfo info, T value)
        {
            // A null value writes no pairs, and FromXml then returns default because both keys are
            // missing.
            if (value is not null)
            {
                var keyValue = new Dictionary<string, string>
                {
                    [TypeKey] = InternalSerializer.TypeToString(info.Options.SerializationBinder, value.DeclaringType),
                    [MemberKey] = value.GetMemberName()
                };

                XmlSerializationHelper.WriteKeyValuePairs(info, keyValue);
            }
        }
    }
}
