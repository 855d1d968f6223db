/*
 * Handles byte values as invariant-culture text.
 */
using System.Globalization;

namespace Weldevik.Serialization.TextConverters;

internal class TextByteConverter : BaseTextNumberConverter<byte>
{
    protected override byte FromString(string value)
    {
        // With NumberStyles.Any, " 12 " gives 12 and "1e2" gives 100, while out-of-range text such
        // as "300" fails to parse and becomes 0.
        if (!byte.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out byte d))
        {
            return 0;
        }

        return d;
    }

    protected override string? ToString(byte value)
    {
        return value.ToString("G", System.Globalization.CultureInfo.InvariantCulture);
    }

    protected override bool IsJsonCompatible(byte value)
    {
        return true;
    }
}
