/*
 * Passes string values through unchanged in both directions.
 */
namespace Weldevik.Serialization.TextConverters;

internal class TextStringConverter : BaseTextStringConverter<string>
{
    protected override string FromString(string value)
    {
        return value;
    }
    protected override string ToString(string value)
    {
        return value;
    }
}
