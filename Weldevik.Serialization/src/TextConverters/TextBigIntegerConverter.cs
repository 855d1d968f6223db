/*
 * Handles BigInteger as text parsed and formatted with the invariant culture.
 */
using System.Numerics;
using Weldevik.Internal;
using System.Globalization;

namespace Weldevik.Serialization.TextConverters;

internal class TextBigIntegerConverter : BaseTextNumberConverter<BigInteger>
{
    protected override BigInteger FromString(string value)
    {
        // NumberStyles.Any accepts signs, surrounding whitespace, thousands separators and
        // exponents; text that fails to parse becomes zero.
        if (!BigInteger.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var d))
        {
            return default;
        }

        return d;
    }

    protected override string ToString(BigInteger value)
    {
        return value.ToString("G", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Always true, so every value is written as a JSON number whatever its size.
    /// </summary>
    protected override bool IsJsonCompatible(BigInteger value)
    {
        return true;
    }
}
