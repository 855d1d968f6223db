/*
 * Converts enum values through the converter of their underlying type TBase, which is held in a
 * field. On write, the member's enum format picks between the "G" name and the numeric value
 * changed to TBase and passed to that converter. On JSON read, both a number and a string are
 * accepted whatever the format. On XML read, the format decides how the element is parsed. Input
 * that cannot be parsed yields default(TEnum).
 */
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="Enum"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextEnumConverter<TEnum, TBase> : BaseTextConverter<TEnum>
        where TEnum : struct, Enum
    {
        /// <summary>
        /// Fetched once for each converter instance and used for every numeric read and write.
        /// </summary>
        private readonly BaseTextConverter<TBase>
            _baseTextConverter = GetConverter<TBase>();

        internal override TEnum FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            if (jsonValue is JsonNumber jsonNumber)
            {
                // The base converter parses the number, and Enum.ToObject accepts any value of the
                // underlying type, including values that no enum member names.
                var value = _baseTextConverter.FromJson(info, jsonNumber);

                if (value is not null)
                    return (TEnum) Enum.ToObject(typeof(TEnum), value);
            }

            // Enum.TryParse here is case-sensitive. It also accepts numeric strings and
            // comma-separated flag names.
            if (jsonValue is JsonString jsonString)
                if (Enum.TryParse(jsonString.Value, out TEnum enumValue))
                    return enumValue;

            return default;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, TEnum value)
        {
            var enumValue = (Enum) value;
            var dataEnumFormat = info.Member.GetEnumFormat();

            if (dataEnumFormat == DataEnumFormat.String)
                return new JsonString(enumValue.ToString("G"));

            // Changes the enum to its underlying numeric type. For example, a member valued 3 with
            // TBase int gives 3, which the base converter then writes.
            var baseValue = (TBase) Convert.ChangeType(enumValue, typeof(TBase));

            return _baseTextConverter.ToJson(info, baseValue);
        }

        internal override TEnum FromXml(XmlSerializationInfo info)
        {
            var dataEnumFormat = info.Member.GetEnumFormat();

            // In String format only names are read from XML, so a numeric element still goes
            // through Enum.TryParse rather than the base converter.
            if (dataEnumFormat == DataEnumFormat.String)
                return Enum.TryParse(info.Element.Value, out TEnum enumValue)
                    ? enumValue
                    : default;

            var value = _baseTextConverter.FromXml(info);

            return value is not null
                ? (TEnum) Enum.ToObject(typeof(TEnum), value)
                : default;
        }

        internal override void ToXml(XmlSerializationInfo info, TEnum value)
        {
            var enumValue = (Enum) value;
            var dataEnumFormat = info.Member.GetEnumFormat();

            if (dataEnumFormat == DataEnumFormat.String)
            {
                info.Element.Value = enumValue.ToString("G");
                return;
            }

            var baseValue = (TBase) Convert.ChangeType(value, typeof(TBase));
            _baseTextConverter.ToXml(info, baseValue);
        }
    }
}
