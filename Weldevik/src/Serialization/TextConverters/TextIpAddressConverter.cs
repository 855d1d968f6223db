/*
 * Converts IPAddress values to and from text for JSON and XML. It writes the address in its string
 * form and reads it back with IPAddress.TryParse.
 */
using System.Net;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
	internal class TextIpAddressConverter : BaseTextConverter<IPAddress>
	{
		internal override IPAddress FromJson(JsonSerializationInfo info, JsonValue jsonValue)
		{
			// Anything other than a JSON string, or a string that does not parse as an address,
			// yields null rather than an error.
			if (jsonValue is JsonString jsonString && IPAddress.TryParse(jsonString.Value, out var result))
			{
				return result;
			}
			return null;
		}

		internal override JsonValue ToJson(JsonSerializationInfo info, IPAddress value)
		{
			return new JsonString(value.ToString());
		}

		internal override IPAddress FromXml(XmlSerializationInfo info)
		{
			// XML reads the element's text the same way, and unparseable or empty text yields
			// null.
			if (IPAddress.TryParse(info.Element.Value, out var result))
			{
				return result;
			}
			return null;
		}

		internal override void ToXml(XmlSerializationInfo info, IPAddress value)
		{
			string value2 = value.ToString();
			info.Element.Value = value2;
		}
	}
}
