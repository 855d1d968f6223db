/*
 * Stores complex numbers as strings through ComplexHelper, parsing with NumberStyles.Any and
 * invariant culture. Text that ComplexHelper cannot parse reads as Complex.Zero instead of raising
 * an error.
 */
using System.Globalization;
using System.Numerics;
using Weldevik.Internal;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextComplexConverter : BaseTextStringConverter<Complex>
    {
        protected override Complex FromString(string value)
        {
            if (!ComplexHelper.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)) return Complex.Zero;
            return result;
        }

        protected override string ToString(Complex value)
        {
            return ComplexHelper.ToSerializableString(value);
        }
    }
}
