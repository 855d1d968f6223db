/*
 * Handles nuint by widening it to ulong and passing every JSON and XML call to a ulong converter
 * fetched once per instance, then wrapping results back into a UIntPtr.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

using System;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextUIntPtrConverter : BaseTextConverter<nuint>
    {
        private readonly BaseTextConverter<ulong> _uint64TextConverter = GetConverter<ulong>();

        internal override nuint FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            // On a 32-bit process, new UIntPtr throws OverflowException for a ulong above
            // uint.MaxValue.
            return new UIntPtr(_uint64TextConverter.FromJson(info, jsonValue));
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, nuint value)
        {
            return _uint64TextConverter.ToJson(info, value.ToUInt64());
        }

        internal override nuint FromXml(XmlSerializationInfo info)
        {
            return new UIntPtr(_uint64TextConverter.FromXml(info));
        }

        internal override void ToXml(XmlSerializationInfo info, nuint value)
        {
            _uint64TextConverter.ToXml(info, value.ToUInt64());
        }
    }
}
