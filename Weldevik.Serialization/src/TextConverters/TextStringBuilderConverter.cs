/*
 * Converts StringBuilder values to and from plain string text.
 */
namespace Weldevik.Serialization.TextConverters;

using System.Text;

internal class TextStringBuilderConverter : BaseTextStringConverter<StringBuilder>
{
    protected override StringBuilder FromString(string value)
    {
        // A null string yields an empty builder rather than null.
        return new(value);
    }
    protected override string ToString(StringBuilder value)
    {
        return value?.ToString();
    }
}
