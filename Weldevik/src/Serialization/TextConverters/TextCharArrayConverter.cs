/*
 * Maps char arrays to and from strings. A null string reads back as an empty array rather than
 * null, while a null array writes as a null string.
 */
using System;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextCharArrayConverter : BaseTextStringConverter<char[]>
    {
        protected override char[] FromString(string value)
        {
            if (value is null) return Array.Empty<char>();
            return value.ToCharArray();
        }

        protected override string ToString(char[] value)
        {
            if (value is null) return null;
            return new string(value);
        }
    }
}
