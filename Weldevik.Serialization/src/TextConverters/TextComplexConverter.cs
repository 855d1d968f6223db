/*
 * Converts Complex values to and from text, parsing through ComplexUtils with the invariant
 * culture and any number style, and writing through its serializable string form.
 */
using System.Numerics;
using Weldevik.Internal;
using System.Globalization;

namespace Weldevik.Serialization.TextConverters;

/// <summary>
/// Unlike the BigInteger and byte converters, this one derives from the string base and has no
/// IsJsonCompatible override.
/// </summary>
internal class TextComplexConverter : BaseTextStringConverter<Complex>
{
    protected override Complex FromString(string value)
    {
        // Text that cannot be parsed gives Complex.Zero.
        if (!ComplexUtils.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var d))
        {
            return default;
        }

        return d;
    }

    protected override string ToString(Complex value)
    {
        return ComplexUtils.ToSerializableString(value);
    }
}
