/*
 * Converts Uri values to and from their string form.
 */
namespace Weldevik.Serialization.TextConverters;

internal class TextUriConverter : BaseTextStringConverter<Uri>
{
    protected override Uri FromString(string value)
    {
        // RelativeOrAbsolute accepts relative references such as a/b as well as absolute URIs;
        // text that is neither gives null.
        if (!Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out Uri result))
        {
            return null;
        }

        return result;
    }
    protected override string ToString(Uri value)
    {
        return value?.ToString();
    }
}
