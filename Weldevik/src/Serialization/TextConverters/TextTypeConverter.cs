/*
 * Converts Type values to and from strings through BaseSerializer, applying the options'
 * serialization binder in both directions.
 */
using System;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
	internal class TextTypeConverter : BaseTextConverter<Type>
	{
		internal override Type FromJson(JsonSerializationInfo info, JsonValue jsonValue)
		{
			if (jsonValue is JsonString jsonString)
			{
				return BaseSerializer.StringToType(info.Options.SerializationBinder, jsonString.Value);
			}
			// Any other JSON value is turned into its ToString text, and a null value passes null
			// on to StringToType.
			return BaseSerializer.StringToType(info.Options.SerializationBinder, jsonValue?.ToString());
		}

		internal override JsonValue ToJson(JsonSerializationInfo info, Type value)
		{
			return new JsonString(BaseSerializer.TypeToString(info.Options.SerializationBinder, value));
		}

		internal override Type FromXml(XmlSerializationInfo info)
		{
			return BaseSerializer.StringToType(info.Options.SerializationBinder, info.Element.Value);
		}

		internal override void ToXml(XmlSerializationInfo info, Type value)
		{
			string text = BaseSerializer.TypeToString(info.Options.SerializationBinder, value);
			// An empty type string leaves the element's text untouched.
			if (!string.IsNullOrEmpty(text))
			{
				info.Element.Value = text;
			}
		}
	}
}
