/*
 * Formats doubles with "G" and invariant culture and reads them back with NumberStyles.Any;
 * unparsable text reads as 0. NaN and both infinities are reported as not JSON-compatible, because
 * JSON numbers cannot express them.
 */
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextDoubleConverter : BaseTextNumberConverter<double>
    {
        protected override double FromString(string value)
        {
            if (!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)) return 0;
            return result;
        }

        protected override string ToString(double value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
