/*
 * Converts IntPtr by widening it to a long and delegating to the Int64 converter for both JSON and
 * XML; that converter is resolved once through GetConverter. Reads narrow the long back through
 * the IntPtr constructor.
 */
using System;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextIntPtrConverter : BaseTextConverter<IntPtr>
    {
        internal override IntPtr FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            // In a 32-bit process the IntPtr(long) constructor throws OverflowException for values
            // outside the int range.
            return new IntPtr(_int64TextConverter.FromJson(info, jsonValue));
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, IntPtr value)
        {
            return _int64TextConverter.ToJson(info, value.ToInt64());
        }

        internal override IntPtr FromXml(XmlSerializationInfo info)
        {
            return new IntPtr(_int64TextConverter.FromXml(info));
        }

        internal override void ToXml(XmlSerializationInfo info, IntPtr value)
        {
            _int64TextConverter.ToXml(info, value.ToInt64());
        }

        private readonly BaseTextConverter<long> _int64TextConverter = GetConverter<long>();
    }
}
