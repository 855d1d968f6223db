/*
 * Maps Version values to and from their dotted string form; unparsable text, such as the single
 * component "1", deserializes to null.
 */
using System;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextVersionConverter : BaseTextStringConverter<Version>
    {
        protected override Version? FromString(string value)
        {
            return Version.TryParse(value, out Version? result) ? result : null;
        }

        protected override string ToString(Version value)
        {
            return value.ToString();
        }
    }
}
