/*
 * Maps Uri values to and from strings, and text that is not a valid absolute or relative URI
 * deserializes to null.
 */
using System;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextUriConverter : BaseTextStringConverter<Uri>
    {
        protected override Uri? FromString(string value)
        {
            return Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out Uri? result) ? result : null;
        }

        protected override string ToString(Uri value)
        {
            return value.ToString();
        }
    }
}
