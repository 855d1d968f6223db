/*
 * Converts TimeSpan values to the constant-format string for JSON and XML. On read it accepts
 * either that string or a plain tick count.
 */
using System;
using System.Globalization;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
	internal class TextTimeSpanConverter : BaseTextConverter<TimeSpan>
	{
		internal override TimeSpan FromJson(JsonSerializationInfo info, JsonValue jsonValue)
		{
			// A string is parsed with the invariant culture, and a JSON number is taken as ticks,
			// so 10000000 reads as one second. Anything else, including an unparseable string,
			// yields zero.
			if (jsonValue is JsonString jsonString && TimeSpan.TryParse(jsonString.Value, CultureInfo.InvariantCulture, out var result))
			{
				return result;
			}
			if (jsonValue is JsonNumber jsonNumber)
			{
				return new TimeSpan(jsonNumber.ToInt64());
			}
			return default(TimeSpan);
		}

		internal override JsonValue ToJson(JsonSerializationInfo info, TimeSpan value)
		{
			// A null format gives the constant form, for example 01:30:00 for ninety minutes.
			return new JsonString(value.ToString(null, CultureInfo.InvariantCulture));
		}

		internal override TimeSpan FromXml(XmlSerializationInfo info)
		{
			string value = info.Element.Value;
			if (TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out var result))
			{
				return result;
			}
			// XML text that is not a TimeSpan but parses as an integer is read as ticks.
			if (long.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result2))
			{
				return new TimeSpan(result2);
			}
			return default(TimeSpan);
		}

		internal override void ToXml(XmlSerializationInfo info, TimeSpan value)
		{
			string value2 = value.ToString(null, CultureInfo.InvariantCulture);
			info.Element.Value = value2;
		}
	}
}
