/*
 * Maps char arrays to and from a string: a null string reads as an empty array, and a null array
 * formats as null, which the base class leaves out of XML.
 */
namespace Weldevik.Serialization.TextConverters;

internal class TextCharArrayConverter : BaseTextStringConverter<char[]?>
{
    protected override char[]? FromString(string value)
    {
        if (value == null)
        {
            return Array.Empty<char>();
        }

        return value.ToCharArray();
    }

    protected override string? ToString(char[]? value)
    {
        if (value == null)
        {
            return null;
        }

        return new string(value);
    }
}
