/*
 * Converts float values to invariant "G" text and back, parsing with any number style and reading
 * unparsable text as 0.
 */
namespace Weldevik.Serialization.TextConverters;

using System.Globalization;

internal class TextSingleConverter : BaseTextNumberConverter<float>
{
    protected override float FromString(string value)
    {
        if (!float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out float result))
        {
            return 0;
        }

        return result;
    }
    protected override string ToString(float value)
    {
        return value.ToString("G", CultureInfo.InvariantCulture);
    }
    protected override bool IsJsonCompatible(float value)
    {
        // NaN and the infinities have no JSON number literal, so they are reported as not JSON
        // compatible.
        return !float.IsNaN(value) && !float.IsInfinity(value);
    }
}
