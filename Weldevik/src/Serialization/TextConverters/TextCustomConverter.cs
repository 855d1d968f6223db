/*
 * Adapts a caller-supplied IStringConverter for one type to the JSON and XML converter interface.
 * Every value travels as a string: a JSON string on one side, the XML element's text on the other,
 * and it is read back through the same string converter. A null value is handled before the string
 * converter is reached. With no string converter, reads return the conversion type's default
 * value, and writes produce JSON null or leave the XML element unchanged.
 */
using System;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextCustomConverter : ITextConverter
    {
        public TextCustomConverter(Type conversionType, IStringConverter stringConverter)
        {
            _conversionType = conversionType;
            _stringConverter = stringConverter;
        }

        public Type ConversionType => _conversionType;

        public object FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            // A JSON null reads as null and never reaches the string converter.
            if (jsonValue is JsonNull) return null;
            if (_stringConverter is not null)
            {
                // The JSON value is handed over in its ToString form, which for a JSON string is
                // its raw content.
                return _stringConverter.FromString(jsonValue.ToString());
            }

            return _conversionType.GetDefaultValue();
        }

        public JsonValue ToJson(JsonSerializationInfo info, object value)
        {
            if (_stringConverter is not null)
            {
                return new JsonString(_stringConverter.ToString(value));
            }

            return new JsonNull();
        }

        public object FromXml(XmlSerializationInfo info)
        {
            // An element marked null by XmlSerializationHelper reads as null, which pairs with the
            // SetNull call ToXml makes for a null value.
            if (XmlSerializationHelper.IsNull(info.Element)) return null;
            if (_stringConverter is not null)
            {
                return _stringConverter.FromString(info.Element.Value);
            }

            return _conversionType.GetDefaultValue();
        }

        public void ToXml(XmlSerializationInfo info, object value)
        {
            // The static object.Equals with a null argument is true only for a null reference, so
            // no Equals override on the value is consulted.
            if (Equals(value, null))
            {
                XmlSerializationHelper.SetNull(info.Element);
                return;
            }

            if (_stringConverter is not null)
            {
                info.Element.Value = _stringConverter.ToString(value);
            }
        }

        private readonly Type _conversionType;
        private readonly IStringConverter _stringConverter;
    }
}
