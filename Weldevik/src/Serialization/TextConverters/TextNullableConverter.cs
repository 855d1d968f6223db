/*
 * Lets T? be serialized by wrapping the converter for the struct type T. A JSON null or missing
 * value reads as null, and a null value is written as a JSON null.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
	internal class TextNullableConverter<T> : BaseTextConverter<T?> where T : struct
	{
		/// <summary>
		/// Resolved once per converter instance through the base class's static lookup.
		/// </summary>
		private readonly BaseTextConverter<T> _baseTextConverter = BaseTextConverter<T?>.GetConverter<T>();

		internal override T? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
		{
			if (jsonValue == null || jsonValue is JsonNull)
			{
				return null;
			}
			return _baseTextConverter.FromJson(info, jsonValue);
		}

		internal override JsonValue ToJson(JsonSerializationInfo info, T? value)
		{
			if (value.HasValue)
			{
				return _baseTextConverter.ToJson(info, value.Value);
			}
			return JsonNull.Value;
		}

		internal override T? FromXml(XmlSerializationInfo info)
		{
			// The underlying converter's result is wrapped directly, so this path yields a value
			// and never null.
			return _baseTextConverter.FromXml(info);
		}

		internal override void ToXml(XmlSerializationInfo info, T? value)
		{
			_baseTextConverter.ToXml(info, value.GetValueOrDefault());
		}
	}
}
