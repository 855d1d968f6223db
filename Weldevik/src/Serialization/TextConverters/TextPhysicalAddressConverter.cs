/*
 * Converts PhysicalAddress values to and from their string form for JSON and XML. It returns null
 * when the input is not a string or does not parse.
 */
using System.Net.NetworkInformation;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
	internal class TextPhysicalAddressConverter : BaseTextConverter<PhysicalAddress>
	{
		internal override PhysicalAddress FromJson(JsonSerializationInfo info, JsonValue jsonValue)
		{
			if (jsonValue is JsonString jsonString && TryParse(jsonString.Value, out var result))
			{
				return result;
			}
			return null;
		}

		internal override JsonValue ToJson(JsonSerializationInfo info, PhysicalAddress value)
		{
			return new JsonString(value.ToString());
		}

		internal override PhysicalAddress FromXml(XmlSerializationInfo info)
		{
			if (TryParse(info.Element.Value, out var result))
			{
				return result;
			}
			return null;
		}

		internal override void ToXml(XmlSerializationInfo info, PhysicalAddress value)
		{
			string value2 = value.ToString();
			info.Element.Value = value2;
		}

		private static bool TryParse(string text, out PhysicalAddress result)
		{
			// Input is upper-cased with the invariant culture before parsing, so lower-case hex
			// such as 0a-1b is read as 0A-1B. A null string stays null and is passed on as null.
			text = text?.ToUpperInvariant();
			return PhysicalAddress.TryParse(text, out result);
		}
	}
}
