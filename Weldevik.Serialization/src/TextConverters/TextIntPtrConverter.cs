/*
 * Serializes native-sized integers by widening them to long and delegating every JSON and XML read
 * and write to the long converter. Reading builds the nint from the long with new(long), which
 * throws OverflowException in a 32-bit process for values outside the 32-bit range.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="IntPtr"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextIntPtrConverter : BaseTextConverter<nint>
    {
        /// <summary>
        /// Fetched once for each converter instance, and all four methods share it.
        /// </summary>
        private readonly BaseTextConverter<long>
            _int64TextConverter = GetConverter<long>();

        internal override nint FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            return new(_int64TextConverter.FromJson(info, jsonValue));
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, nint value)
        {
            return _int64TextConverter.ToJson(info, value.ToInt64());
        }

        internal override nint FromXml(XmlSerializationInfo info)
        {
            return new(_int64TextConverter.FromXml(info));
        }

        internal override void ToXml(XmlSerializationInfo info, nint value)
        {
            _int64TextConverter.ToXml(info, value.ToInt64());
        }
    }
}
