/*
 * Converts the enum TEnum either through the converter for its numeric type TBase or as its name,
 * chosen by the member's enum format. JSON reading accepts both forms whatever that format says: a
 * number goes through the TBase converter and a string is parsed as a name. XML reading follows
 * the member's format, so XML written in one format is not read in the other. Names that match no
 * member yield default(TEnum).
 */
using System;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextEnumConverter<TEnum, TBase> : BaseTextConverter<TEnum>
        where TEnum : struct, Enum
    {
        internal override TEnum FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            if (jsonValue is JsonNumber jsonNumber)
            {
                var value = _baseTextConverter.FromJson(info, jsonNumber);
                // Enum.ToObject accepts a number that matches no declared member and returns it
                // unchanged, so numeric input is never rejected.
                return (TEnum)Enum.ToObject(typeof(TEnum), value);
            }

            if (jsonValue is JsonString jsonString)
            {
                // This TryParse overload is case-sensitive. It also accepts numeric text and
                // comma-separated flag names, for example "Read, Write".
                if (Enum.TryParse<TEnum>(jsonString.Value, out var value))
                {
                    return value;
                }
            }

            return default;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, TEnum value)
        {
            var enumValue = (Enum)value;
            if (SerializationHelper.GetEnumFormat(info.Member) == DataEnumFormat.String)
            { return new JsonString(enumValue.ToString("G")); }

            // Convert.ChangeType turns the enum into its TBase form. For example, a member with
            // int value 3 becomes the int 3, which the TBase converter then writes.
            var convertedValue = (TBase)Convert.ChangeType(enumValue, typeof(TBase));
            return _baseTextConverter.ToJson(info, convertedValue);
        }

        internal override TEnum FromXml(XmlSerializationInfo info)
        {
            if (SerializationHelper.GetEnumFormat(info.Member) == DataEnumFormat.String)
            {
                if (Enum.TryParse<TEnum>(info.Element.Value, out var value))
                {
                    return value;
                }

                return default;
            }

            var intValue = _baseTextConverter.FromXml(info);
            return (TEnum)Enum.ToObject(typeof(TEnum), intValue);
        }

        internal override void ToXml(XmlSerializationInfo info, TEnum value)
        {
            var enumValue = (Enum)value;
            if (SerializationHelper.GetEnumFormat(info.Member) == DataEnumFormat.String)
            {
                info.Element.Value = enumValue.ToString("G");
                return;
            }

            var convertedValue = (TBase)Convert.ChangeType(value, typeof(TBase));
            _baseTextConverter.ToXml(info, convertedValue);
        }

        /// <summary>
        /// Resolved once per converter instance through GetConverter and shared by the JSON and XML
        /// paths in both directions.
        /// </summary>
        private readonly BaseTextConverter<TBase> _baseTextConverter = GetConverter<TBase>();
    }
}
