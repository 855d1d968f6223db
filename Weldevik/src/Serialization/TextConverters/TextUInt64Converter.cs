/*
 * Converts ulong values to and from invariant-culture text, and treats every value as
 * JSON-compatible.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextUInt64Converter : BaseTextNumberConverter<ulong>
    {
        protected override ulong FromString(string value)
        {
            // Text that fails to parse, such as an empty string or 18446744073709551616, yields 0
            // instead of throwing.
            return ulong.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out ulong result) ? result : 0;
        }

        protected override string ToString(ulong value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(ulong value)
        {
            return true;
        }
    }
}
