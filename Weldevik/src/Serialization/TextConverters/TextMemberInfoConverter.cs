/*
 * Serializes a reflection member as a pair of strings: its declaring type, written through the
 * options' serialization binder, and its member name. Reading turns the type string back into a
 * type through the same binder, falling back to object, and then looks the member up by name and
 * by the requested member kind T. JSON stores the pair as an object with Type and Member keys, and
 * XML stores it as key/value pairs on the element.
 */
using System.Collections.Generic;
using System.Reflection;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
	internal class TextMemberInfoConverter<T> : BaseTextConverter<T> where T : MemberInfo
	{
		private const string TypeKey = "Type";

		private const string MemberKey = "Member";

		internal override T FromJson(JsonSerializationInfo info, JsonValue jsonValue)
		{
			if (jsonValue is JsonObject jsonObject)
			{
				// A JSON value that is not an object yields null, and a missing key is passed on
				// as a null string.
				return (T)(object)SerializationHelper.GetMember(BaseSerializer.StringToType(info.Options.SerializationBinder, jsonObject.GetString(TypeKey, null), typeof(object)), typeof(T), jsonObject.GetString(MemberKey, null));
			}
			return null;
		}

		internal override JsonValue ToJson(JsonSerializationInfo info, T value)
		{
			JsonObject jsonObject = new JsonObject();
			jsonObject[TypeKey] = new JsonString(BaseSerializer.TypeToString(info.Options.SerializationBinder, value.DeclaringType));
			jsonObject[MemberKey] = new JsonString(value.GetMemberName());
			return jsonObject;
		}

		internal override T FromXml(XmlSerializationInfo info)
		{
			List<KeyValuePair<string, string>> list = info.ReadKeyValuePairs<string, string>();
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> item in list)
			{
				// Dictionary.Add throws if the XML holds the same key twice.
				dictionary.Add(item.Key, item.Value);
			}
			// The indexer throws if either the Type or the Member pair is missing.
			return (T)(object)SerializationHelper.GetMember(BaseSerializer.StringToType(info.Options.SerializationBinder, dictionary[TypeKey], typeof(object)), typeof(T), dictionary[MemberKey]);
		}

		internal override void ToXml(XmlSerializationInfo info, T value)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary[TypeKey] = (string)new JsonString(BaseSerializer.TypeToString(info.Options.SerializationBinder, value.DeclaringType));
			dictionary[MemberKey] = (string)new JsonString(value.GetMemberName());
			info.WriteKeyValuePairs(dictionary);
		}
	}
}
