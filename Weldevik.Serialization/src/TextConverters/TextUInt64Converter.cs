/*
 * Converts ulong values to invariant "G" text and back, parsing with any number style.
 */
namespace Weldevik.Serialization.TextConverters;

using System.Globalization;

internal class TextUInt64Converter : BaseTextNumberConverter<ulong>
{
    protected override ulong FromString(string value)
    {
        // Text that does not parse, or lies outside the ulong range (such as -1), reads as 0.
        if (!ulong.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out ulong result))
        {
            return 0;
        }

        return result;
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
