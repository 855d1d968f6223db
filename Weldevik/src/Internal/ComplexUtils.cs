/*
 * Formats a complex number as text in two shapes and parses such text back. ToString writes "<re;
 * im>" with the caller's format and provider, and ToSerializableString writes "re;im" in invariant
 * "G" form. TryParse accepts either shape by trimming brackets and white space and then splitting
 * on ';' or '/'.
 */
using System.Globalization;
using System.Numerics;
using System.Text;

namespace Weldevik.Internal;

internal class ComplexUtils
{
    #region Methods

    public static string ToString(Complex value, string format, IFormatProvider? provider)
    {
        // For Complex(1.5, -2) with format "G" and the invariant culture, the result is "<1.5;
        // -2>".
        string re = value.Real.ToString(format, provider);
        string im = value.Imaginary.ToString(format, provider);

        var sb = new StringBuilder();

        sb.Append('<');
        sb.Append(re);
        sb.Append("; ");
        sb.Append(im);
        sb.Append('>');

        return sb.ToString();
    }

    public static string ToSerializableString(Complex value)
    {
        string re = value.Real.ToString("G", CultureInfo.InvariantCulture);
        string im = value.Imaginary.ToString("G", CultureInfo.InvariantCulture);
        return re + ";" + im;
    }

    public static bool TryParse(string value, NumberStyles style, IFormatProvider? provider, out Complex result)
    {
        // Set first, so every false return leaves the result at zero.
        result = default;

        if (string.IsNullOrEmpty(value))
        {
            return false;
        }

        // We skip possible brackets and whitespaces on both ends
        int i;

        // Moves i past leading white space and opening brackets in any mix and count, so in "(
        // <1;2>" parsing starts at the 1.
        for (i = 0; i < value.Length; i++)
        {
            char c = value[i];

            if (char.IsWhiteSpace(c))
            {
                continue;
            }

            if (c is '<' or '(' or '[' or '{')
            {
                continue;
            }

            break;
        }

        int j;

        for (j = value.Length - 1; j >= 0; j--)
        {
            char c = value[j];

            if (char.IsWhiteSpace(c))
            {
                continue;
            }

            if (c is '>' or ')' or ']' or '}')
            {
                continue;
            }

            break;
        }

        // Every character was trimmed, as in "( )", so there is nothing to parse.
        if (j < i)
        {
            return false;
        }

        // Now we split the string into parts
        string[] values = value
            .Substring(i, j - i + 1)
            .Split(';', '/');

        if (values.Length < 1)
        {
            return false;
        }

        // Now we parse the parts
        double re = 0;
        double im = 0;

        // The first part is the real component; with only one part, as in "3", the imaginary
        // component stays 0. Parts after the second are ignored.
        if (values.Length >= 1 && !double.TryParse(values[0], style, provider, out re))
        {
            return false;
        }

        // For "<1.5; -2>" the second part is " -2", so the style must allow leading white space
        // for it to parse.
        if (values.Length >= 2 && !double.TryParse(values[1], style, provider, out im))
        {
            return false;
        }

        // Success
        result = new Complex(re, im);

        return true;
    }

    #endregion
}
