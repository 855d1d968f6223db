/*
 * Converts uint values to invariant "G" text and back, parsing with any number style.
 */
namespace Weldevik.Serialization.TextConverters;

using System.Globalization;

internal class TextUInt32Converter : BaseTextNumberConverter<uint>
{
    protected override uint FromString(string value)
    {
        // Text that does not parse, or lies outside 0 to 4294967295 (such as -1), reads as 0.
        if (!uint.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out uint result))
        {
            return 0;
        }

        return result;
    }
    protected override string ToString(uint value)
    {
        return value.ToString("G", CultureInfo.InvariantCulture);
    }
    protected override bool IsJsonCompatible(uint value)
    {
        // Every uint fits exactly in a JSON number.
        return true;
    }
}
