/*
 * Stores nuint values as 64-bit unsigned integers through the UInt64 converter, so the stored form
 * does not depend on the process's pointer size.
 */
namespace Weldevik.Serialization.TextConverters;

using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

internal class TextUIntPtrConverter : BaseTextConverter<nuint>
{
    /// <summary>
    /// Obtained from the base class's GetConverter; every method forwards to it.
    /// </summary>
    private readonly BaseTextConverter<ulong> _uint64TextConverter = GetConverter<ulong>();

    internal override nuint FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        // The UIntPtr constructor that takes a ulong throws OverflowException in a 32-bit process
        // when the value exceeds 4294967295, for example a value written by a 64-bit process.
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
