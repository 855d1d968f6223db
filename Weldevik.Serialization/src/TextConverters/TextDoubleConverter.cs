using Weldevik.Serialization.TextConverters;
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="Double"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextDoubleConverter : BaseTextNumberConverter<double>
    {
        protected override double FromString(string value)
        {
            // Any parse failure, including overflow, yields 0 rather than throwing.
            return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)
                ? result
                : 0d;
        }

        protected override string ToString(double value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        protected override bool IsJsonCompatible(double value)
        {
            // NaN and the infinities have no JSON number form, so the base converter must handle
            // them otherwise.
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
