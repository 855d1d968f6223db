using System.Globalization;
using System.Numerics;
using Weldevik.Internal;

namespace Weldevik
{
    /// <summary>
    /// Contains extension methods for numeric types.
    /// </summary>
    public static class NumberExtensions
    {
        private const double Zero = 0.0d;
        private const double One = 1.0d;
        /// <summary>
        /// Ten times the double machine epsilon of about 2.22e-16; it is the absolute tolerance
        /// used by IsCloseToZero and the rounding step used by RoundEpsilon.
        /// </summary>
        private const double Epsilon = 2.220446049250313E-15d;

        /// <summary>
        /// Determines whether the specified value is equal to a specified value.
        /// </summary>
        /// <param name="value1">
        /// First value to compare.
        /// </param>
        /// <param name="value2">
        /// Second value to compare.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="value1"/> equals <paramref name="value2"/>; otherwise, <see langword="false"/>.
        /// </returns>
        /// <example>
        /// The sample demonstrates how check whether a value is equal to a specified value.
        /// <code language="cs">
        /// <![CDATA[
        /// var result = 0.1d.IsEqualTo(0.3d * 0.3d);
        /// Debug.Assert(!result);
        /// ]]>
        /// </code>
        /// </example>
        public static bool IsEqualTo(this double value1, double value2)
        {
            // Exact comparison with double.Equals, so NaN equals NaN while 0.1 and 0.3 * 0.3
            // differ.
            return value1.Equals(value2);
        }

        /// <summary>
        /// Determines whether the specified value is equal to 0.
        /// </summary>
        /// <param name="value">
        /// Value to check.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="value"/> equals 0; otherwise, <see langword="false"/>.
        /// </returns>
        /// <example>
        /// The sample demonstrates how check whether a value is equal to zero.
        /// <code language="cs">
        /// <![CDATA[
        /// var result = 0.1d.IsEqualToZero();
        /// Debug.Assert(!result);
        /// ]]>
        /// </code>
        /// </example>
        public static bool IsEqualToZero(this double value)
        {
            return value.Equals(Zero);
        }

        /// <summary>
        /// Determines whether the specified value is equal to 1.
        /// </summary>
        /// <param name="value">
        /// Value to check.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="value"/> equals 1; otherwise, <see langword="false"/>.
        /// </returns>
        /// <example>
        /// The sample demonstrates how check whether a value is equal to one.
        /// <code language="cs">
        /// <![CDATA[
        /// var result = 0.1d.IsEqualToOne();
        /// Debug.Assert(!result);
        /// ]]>
        /// </code>
        /// </example>
        public static bool IsEqualToOne(this double value)
        {
            return value.Equals(One);
        }

        /// <summary>
        /// Determines whether the specified value is not equal to a specified value.
        /// </summary>
        /// <param name="value1">
        /// First value to compare.
        /// </param>
        /// <param name="value2">
        /// Second value to compare.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="value1"/> does not equal <paramref name="value2"/>; otherwise, <see langword="false"/>.
        /// </returns>
        /// <example>
        /// The sample demonstrates how check whether a value is not equal to a specified value.
        /// <code language="cs">
        /// <![CDATA[
        /// var result = 0.1d.IsNotEqualTo(0.3d * 0.3d);
        /// Debug.Assert(result);
        /// ]]>
        /// </code>
        /// </example>
        public static bool IsNotEqualTo(this double value1, double value2)
        {
            return !value1.Equals(value2);
        }

        /// <summary>
        /// Determines whether the specified value is close to a specified value.
        /// </summary>
        /// <param name="value1">
        /// First value to compare.
        /// </param>
        /// <param name="value2">
        /// Second value to compare.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="value1"/> is close to <paramref name="value2"/>; otherwise, <see langword="false"/>.
        /// </returns>
        /// <example>
        /// The sample demonstrates how check whether a value is close to a specified value.
        /// <code language="cs">
        /// <![CDATA[
        /// var result = 0.1d.IsCloseTo(0.3d * 0.3d);
        /// Debug.Assert(!result);
        /// ]]>
        /// </code>
        /// </example>
        public static bool IsCloseTo(this double value1, double value2)
        {
            // The exact check catches equal infinities, whose difference is NaN and would fail the
            // tolerance test.
            if (value1.Equals(value2)) return true;
            var result = value1 - value2;
            // The tolerance grows with magnitude; the added 10 keeps it from going to zero near
            // zero. For 1 and 1 + 1e-15: eps = (1 + 1 + 10) * 2.22e-16 ≈ 2.66e-15, which exceeds
            // the 1e-15 difference, so the values are close.
            var eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0d) * 2.220446049250313E-16d;
            // Both bounds are strict; NaN fails both comparisons, so NaN is never close to
            // anything.
            return eps > result && -eps < result;
        }

        /// <summary>
        /// Determines whether the specified value is close to 0.
        /// </summary>
        /// <param name="value">
        /// Value to check.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="value"/> is close to 0; otherwise, <see langword="false"/>.
        /// </returns>
        /// <example>
        /// The sample demonstrates how check whether a value is close to zero.
        /// <code language="cs">
        /// <![CDATA[
        /// var result = 0.1d.IsCloseToZero();
        /// Debug.Assert(!result);
        /// ]]>
        /// </code>
        /// </example>
        public static bool IsCloseToZero(this double value)
        {
            // An absolute test: a value below 2.22e-15 in magnitude counts as zero whatever the
            // scale of the surrounding data.
            return Math.Abs(value) < Epsilon;
        }

        /// <summary>
        /// Determines whether the specified value is close to 1.
        /// </summary>
        /// <param name="value">
        /// Value to check.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="value"/> is close to 1; otherwise, <see langword="false"/>.
        /// </returns>
        /// <example>
        /// The sample demonstrates how check whether a value is close to one.
        /// <code language="cs">
        /// <![CDATA[
        /// var result = 0.1d.IsCloseToOne();
        /// Debug.Assert(!result);
        /// ]]>
        /// </code>
        /// </example>
        public static bool IsCloseToOne(this double value)
        {
            return IsCloseToZero(value - One);
        }

        /// <summary>
        /// Determines whether the specified value is close between zero and one, inclusive.
        /// </summary>
        /// <param name="value">
        /// value1 to check.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="value"/> is close between zero and one inclusive; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool IsCloseBetweenZeroAndOne(this double value)
        {
            // Both bounds are tolerant, so a value that exceeds 1 or falls below 0 by rounding
            // noise still passes.
            return value.IsGreaterThanOrClose(Zero) && value.IsLessThanOrClose(One);
        }

        /// <summary>
        /// Determines whether the specified value is greater than or close to a specified value.
        /// </summary>
        /// <param name="value1">
        /// First value to compare.
        /// </param>
        /// <param name="value2">
        /// Second value to compare.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="value1"/> is greater than or close to <paramref name="value2"/>; otherwise, <see langword="false"/>.
        /// </returns>
        /// <example>
        /// The sample demonstrates how check whether a value is great than or close to a specified value.
        /// <code language="cs">
        /// <![CDATA[
        /// var result = 0.1d.IsGreaterThanOrClose(0.3d * 0.3d);
        /// Debug.Assert(result);
        /// ]]>
        /// </code>
        /// </example>
        public static bool IsGreaterThanOrClose(this double value1, double value2)
        {
            return value1 > value2 || value1.IsCloseTo(value2);
        }

        /// <summary>
        /// Determines whether the specified value is less than or close to a specified value.
        /// </summary>
        /// <param name="value1">
        /// First value to compare.
        /// </param>
        /// <param name="value2">
        /// Second value to compare.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="value1"/> is less than or close to <paramref name="value2"/>; otherwise, <see langword="false"/>.
        /// </returns>
        /// <example>
        /// The sample demonstrates how check whether a value is less than or close to a specified value.
        /// <code language="cs">
        /// <![CDATA[
        /// var result = 0.1d.IsLessThanOrClose(0.3d * 0.3d);
        /// Debug.Assert(!result);
        /// ]]>
        /// </code>
        /// </example>
        public static bool IsLessThanOrClose(this double value1, double value2)
        {
            return value1 < value2 || value1.IsCloseTo(value2);
        }

        /// <summary>
        /// Returns a number rounded to a specified number of fractional digits.
        /// </summary>
        /// <param name="value">
        /// Number to round.
        /// </param>
        /// <param name="digits">
        /// Number of fractional digits.
        /// </param>
        /// <returns>
        /// Number resulting from rounding <paramref name="value"/> to <paramref name="digits"/> fractional digits.
        /// </returns>
        /// <example>
        /// The sample demonstrates how to round a number.
        /// <code language="cs">
        /// <![CDATA[
        /// var x = 1.0 / 3.0;
        /// var y = x.Round(2);
        /// trace.Invoke("x = " + x.ToInvariantString());
        /// trace.Invoke("y = " + y.ToInvariantString());
        /// ]]>
        /// </code>
        /// </example>
        public static double Round(this double value, int digits)
        {
            // Zero or negative digits round to a whole number instead of throwing, as Math.Round
            // does for a negative digit count.
            if (digits <= 0) return Math.Round(value, 0);
            // Math.Round accepts at most 15 fractional digits; larger requests fall back to
            // rounding to a multiple of Epsilon.
            if (digits <= 15) return Math.Round(value, digits);
            return RoundEpsilon(value);
        }

        /// <summary>
        /// Returns a number rounded to a specified number of fractional digits.
        /// </summary>
        /// <param name="value">
        /// Number to round.
        /// </param>
        /// <param name="precision">
        /// The epsilon digits used.
        /// </param>
        /// <param name="mode">
        /// One of the enumeration values that specifies which rounding strategy to use.
        /// </param>
        /// <returns>
        /// Number resulting from rounding <paramref name="value"/> to <paramref name="precision"/> digits.
        /// </returns>
        public static double Round(this double value, double precision, MidpointRounding mode)
        {
            // Rounds to the nearest multiple of precision; for example 0.37 with precision 0.25
            // gives 1.48, then 1, then 0.25. A precision of 0 makes the result NaN or infinite.
            value /= precision;
            value = Math.Round(value, mode);
            value *= precision;
            return value;
        }

        /// <summary>
        /// Returns a number rounded to a specified number of fractional digits.
        /// </summary>
        /// <param name="value">
        /// Number to round.
        /// </param>
        /// <param name="precision">
        /// The epsilon digits.
        /// </param>
        /// <returns>
        /// Number resulting from rounding <paramref name="value"/> to <paramref name="precision"/> digits.
        /// </returns>
        public static double Round(this double value, double precision)
        {
            // Banker's rounding: a value halfway between two multiples goes to the even one.
            value = value.Round(precision, MidpointRounding.ToEven);
            return value;
        }

        /// <summary>
        /// Returns a number rounded to a specified number of fractional digits.
        /// </summary>
        /// <param name="value">
        /// Number to round.
        /// </param>
        /// <returns>
        /// Number resulting from rounding <paramref name="value"/> to <see cref="Epsilon"/> digits.
        /// </returns>
        public static double RoundEpsilon(this double value)
        {
            return value.Round(Epsilon);
        }

        #region Numbers

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this byte value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this sbyte value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this short value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this ushort value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this int value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this uint value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this long value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this ulong value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this Int128 value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this UInt128 value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this Half value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this float value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this double value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this decimal value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this BigInteger value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        public static string ToInvariantString(this Complex value)
        {
            // Complex is formatted through ComplexUtils rather than through its own ToString.
            return ComplexUtils.ToString(value, "G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the string representation of the specified value using the current invariant format.
        /// </summary>
        /// <param name="value">
        /// Value to convert.
        /// </param>
        /// <returns>
        /// The string representation of the value using the current <see cref="CultureInfo.InvariantCulture"/> format.
        /// </returns>
        internal static string ToInvariantString(this Number value)
        {
            return value.ToString("G", CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
