/*
 * Converts UInt128 values to invariant "G" text and back, parsing with any number style.
 */
namespace Weldevik.Serialization.TextConverters;

using System.Globalization;

internal class TextUInt128Converter : BaseTextNumberConverter<UInt128>
{
    protected override UInt128 FromString(string value)
    {
        // Text that fails to parse, including any negative number, reads as zero.
        if (!UInt128.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out UInt128 result))
        {
            return default;
        }

        return result;
    }
    protected override string ToString(UInt128 value)
    {
        return value.ToString("G", CultureInfo.InvariantCulture);
    }
    protected override bool IsJsonCompatible(UInt128 value)
    {
        return true;
    }
}
