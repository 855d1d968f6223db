/*
 * Stores Rune values as their Unicode scalar value and hands all of the work to the Int32
 * converter.
 */
namespace Weldevik.Serialization.TextConverters;

using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;
using System.Text;

internal class TextRuneConverter : BaseTextConverter<Rune>
{
    /// <summary>
    /// Obtained from the base class's GetConverter; every method forwards to it.
    /// </summary>
    private readonly BaseTextConverter<int> _int32TextConverter = GetConverter<int>();

    internal override Rune FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        // The Rune constructor throws for numbers that are not scalar values, such as surrogates
        // 0xD800 to 0xDFFF or anything above 0x10FFFF, so a stored 65 reads as 'A' but 55296
        // fails.
        return new Rune(_int32TextConverter.FromJson(info, jsonValue));
    }
    internal override JsonValue ToJson(JsonSerializationInfo info, Rune value)
    {
        return _int32TextConverter.ToJson(info, value.Value);
    }

    internal override Rune FromXml(XmlSerializationInfo info)
    {
        return new Rune(_int32TextConverter.FromXml(info));
    }
    internal override void ToXml(XmlSerializationInfo info, Rune value)
    {
        _int32TextConverter.ToXml(info, value.Value);
    }
}
