/*
 * Converts a double to each supported target type, one override per target, reporting success
 * through the bool return and the value through the out parameter. The integer and char targets
 * share one pattern: a low-bound test that also catches NaN when Checked is set, then a high-bound
 * test. In each test, Checked fails the conversion first, Saturating clamps to the target's bound
 * next, and with neither flag the value falls through to a plain cast. ToUInt128 hands negative
 * input to ToInt128, and ToEnum hands in-range input to ToInt64 or ToUInt64, passing the same
 * options, so those methods' rules apply there too.
 */
using Weldevik.Conversion;
using Weldevik.IO;
using System;
using System.Numerics;

namespace Weldevik.Internal.TypeConverters;

internal class DoubleConverter : BaseConverter<double>
{
    protected override bool ToString(double value, ConversionOptions options, out string result)
    {
        // Format and FormatProvider go straight to double.ToString, so .NET numeric formatting
        // decides the text; a null format gives the general format.
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override bool ToByteArray(double value, ConversionOptions options, out byte[] result)
    {
        // Serialization is left to BinaryConverter, with the byte order setting taken from
        // options.Endianness.
        result = BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override bool ToBoolean(double value, ConversionOptions options, out bool result)
    {
        // Any nonzero value gives true, including NaN, since NaN != 0 holds; -0.0 equals 0 and so
        // gives false.
        result = value != 0;
        return true;
    }

    /// <summary>
    /// NaN fails both range comparisons, so it reaches the cast unless Checked is set.
    /// </summary>
    protected override bool ToSByte(double value, ConversionOptions options, out sbyte result)
    {
        // Checked is tested before Saturating, so with both set an out-of-range value fails rather
        // than clamps. Example: -300.0 with only Saturating set returns sbyte.MinValue, -128; with
        // Checked set it returns false and 0.
        if (value < sbyte.MinValue || options.Checked && double.IsNaN(value))
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = sbyte.MinValue;
                return true;
            }
        }

        // This is a separate if, not an else-if: with neither flag set, a value below the minimum
        // leaves the first block without returning, fails this test and reaches the cast. Positive
        // infinity is caught here.
        if (value > sbyte.MaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = sbyte.MaxValue;
                return true;
            }
        }

        // Reached by in-range values, by NaN when Checked is off, and by out-of-range values when
        // neither flag is set. In-range values are truncated toward zero, so 12.9 gives 12 and
        // -12.9 gives -12.
        result = (sbyte)value;
        return true;
    }

    protected override bool ToInt16(double value, ConversionOptions options, out short result)
    {
        if (value < short.MinValue || options.Checked && double.IsNaN(value))
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = short.MinValue;
                return true;
            }
        }
        if (value > short.MaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = short.MaxValue;
                return true;
            }
        }

        result = (short)value;
        return true;
    }

    protected override bool ToInt32(double value, ConversionOptions options, out int result)
    {
        if (value < int.MinValue || options.Checked && double.IsNaN(value))
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = int.MinValue;
                return true;
            }
        }
        // int.MinValue and int.MaxValue are both exact as doubles, so these tests compare against
        // the true bounds and need no >= adjustment like the one in ToInt64.
        if (value > int.MaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = int.MaxValue;
                return true;
            }
        }

        result = (int)value;
        return true;
    }

    protected override bool ToInt64(double value, ConversionOptions options, out long result)
    {
        // long.MinValue, -2^63, is exact as a double, so a strict < test is enough at the low end.
        if (value < long.MinValue || options.Checked && double.IsNaN(value))
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = long.MinValue;
                return true;
            }
        }
        // long.MaxValue, 2^63 - 1, becomes 2^63 when converted to double for this comparison, and
        // 2^63 itself does not fit in long, hence >=: an input of 9.223372036854775807E18, which
        // is 2^63, takes this branch.
        if (value >= long.MaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = long.MaxValue;
                return true;
            }
        }

        result = (long)value;
        return true;
    }

    /// <summary>
    /// Int128.MinValue is -2^127 and converts to double exactly. Int128.MaxValue rounds up to 2^127
    /// as a double, so the high check includes that value (>=).
    /// </summary>
    protected override bool ToInt128(double value, ConversionOptions options, out Int128 result)
    {
        if (value < (double)Int128.MinValue || options.Checked && double.IsNaN(value))
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = Int128.MinValue;
                return true;
            }
        }
        if (value >= (double)Int128.MaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = Int128.MaxValue;
                return true;
            }
        }

        // The explicit double-to-Int128 conversion truncates toward zero, like the narrower casts.
        result = (Int128)value;
        return true;
    }

    protected override bool ToByte(double value, ConversionOptions options, out byte result)
    {
        // byte.MinValue is 0, so every negative value takes this branch; -1.0 with Saturating
        // gives 0, while -0.0 is not less than 0 and passes to the cast.
        if (value < byte.MinValue || options.Checked && double.IsNaN(value))
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = byte.MinValue;
                return true;
            }
        }
        if (value > byte.MaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = byte.MaxValue;
                return true;
            }
        }

        result = (byte)value;
        return true;
    }

    protected override bool ToUInt16(double value, ConversionOptions options, out ushort result)
    {
        if (value < ushort.MinValue || options.Checked && double.IsNaN(value))
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = ushort.MinValue;
                return true;
            }
        }
        if (value > ushort.MaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = ushort.MaxValue;
                return true;
            }
        }

        result = (ushort)value;
        return true;
    }

    protected override bool ToUInt32(double value, ConversionOptions options, out uint result)
    {
        if (value < uint.MinValue || options.Checked && double.IsNaN(value))
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = uint.MinValue;
                return true;
            }
        }
        if (value > uint.MaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = uint.MaxValue;
                return true;
            }
        }

        result = (uint)value;
        return true;
    }

    /// <summary>
    /// ulong.MaxValue rounds up to 2^64 as a double, so the high check includes that value (>=).
    /// </summary>
    protected override bool ToUInt64(double value, ConversionOptions options, out ulong result)
    {
        if (value < ulong.MinValue || options.Checked && double.IsNaN(value))
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = ulong.MinValue;
                return true;
            }
        }
        if (value >= ulong.MaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = ulong.MaxValue;
                return true;
            }
        }

        result = (ulong)value;
        return true;
    }

    protected override bool ToUInt128(double value, ConversionOptions options, out UInt128 result)
    {
        // (double)UInt128.MinValue is 0, so this catches every negative value, and catches NaN
        // only under Checked.
        if (value < (double)UInt128.MinValue || options.Checked && double.IsNaN(value))
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }
            if (options.Saturating)
            {
                result = UInt128.MinValue;
                return true;
            }

            // With neither flag set, a negative value goes through ToInt128 with the same options,
            // and the signed result is reinterpreted as unsigned two's complement: -1.0 gives
            // Int128 -1 and then UInt128.MaxValue, 2^128 - 1.
            var successful = ToInt128(value, options, out Int128 signed);
            result = successful ? (UInt128)signed : default;
            return successful;
        }
        // UInt128.MaxValue, 2^128 - 1, rounds to 2^128 as a double, which does not fit, hence >=.
        if (value >= (double)UInt128.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }
            if (options.Saturating)
            {
                result = UInt128.MaxValue;
                return true;
            }
        }

        // NaN without Checked skips the first block, fails this test and reaches the cast.
        result = (UInt128)value;
        return true;
    }

    protected override bool ToHalf(double value, ConversionOptions options, out Half result)
    {
        // Half.MinValue and Half.MaxValue are -65504 and 65504, exact in float and double.
        // Infinities lie outside them and so take these branches, while NaN fails both tests and
        // passes through the cast as Half NaN.
        if (value < (float)Half.MinValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }
            if (options.Saturating)
            {
                result = Half.MinValue;
                return true;
            }
        }
        else if (value > (float)Half.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }
            if (options.Saturating)
            {
                result = Half.MaxValue;
                return true;
            }
        }

        // In range, the cast rounds to the nearest Half rather than truncating, so 1.0001 becomes
        // 1.
        result = (Half)value;
        return true;
    }

    protected override bool ToSingle(double value, ConversionOptions options, out float result)
    {
        // float.MinValue and float.MaxValue, about ±3.4e38, are exact in double. Only doubles
        // beyond them and the infinities take these branches; NaN passes through the cast as float
        // NaN.
        if (value < float.MinValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = float.MinValue;
                return true;
            }
        }
        else if (value > float.MaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = float.MaxValue;
                return true;
            }
        }

        result = (float)value;
        return true;
    }

    /// <summary>
    /// decimal.MaxValue is about 7.9e28. Converting it to double rounds it up to 2^96, so both
    /// checks include that value (<=, >=).
    /// </summary>
    protected override bool ToDecimal(double value, ConversionOptions options, out decimal result)
    {
        if (value <= (double)decimal.MinValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }
            if (options.Saturating)
            {
                result = decimal.MinValue;
                return true;
            }
        }
        else if (value >= (double)decimal.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }
            if (options.Saturating)
            {
                result = decimal.MaxValue;
                return true;
            }
        }

        result = (decimal)value;
        return true;
    }

    protected override bool ToBigInteger(double value, ConversionOptions options, out BigInteger result)
    {
        // The constructor keeps only the integer part, so 2.9 gives 2 and -2.9 gives -2. Any
        // finite double fits because BigInteger has no fixed bound; NaN and infinities make the
        // constructor throw OverflowException.
        result = new BigInteger(value);
        return true;
    }

    protected override bool ToComplex(double value, ConversionOptions options, out System.Numerics.Complex result)
    {
        // The implicit double-to-Complex conversion sets the real part to value and the imaginary
        // part to 0, keeping NaN and infinities as they are.
        result = value;
        return true;
    }

    protected override bool ToChar(double value, ConversionOptions options, out char result)
    {
        // char spans 0 to 65535, the same range as ushort, so the bounds and the cast below match.
        if (value < char.MinValue || options.Checked && double.IsNaN(value))
        {
            if (options.Checked)
            {
                result = (char)0;
                return false;
            }
            if (options.Saturating)
            {
                result = char.MinValue;
                return true;
            }
        }
        if (value > char.MaxValue)
        {
            if (options.Checked)
            {
                result = (char)0;
                return false;
            }
            if (options.Saturating)
            {
                result = char.MaxValue;
                return true;
            }
        }

        // The value is truncated to a ushort and then taken as a UTF-16 code unit, so 65.7 gives
        // 65, which is 'A'.
        result = (char)(ushort)value;
        return true;
    }

    protected override bool ToEnum(Type enumType, double value, ConversionOptions options, out Enum? result)
    {
        // EnumMetadata supplies the bounds for enumType, as numbers for these comparisons and as
        // Enum values for saturation.
        EnumMetadata metadata = EnumMetadata.GetMetadata(enumType);
        // Unlike the integer methods, these tests do not look for NaN; NaN fails both and is
        // handled by ToUInt64 below.
        if (value < (double)metadata.MinNumericValue)
        {
            if (options.Checked)
            {
                result = null;
                return false;
            }
            if (options.Saturating)
            {
                result = metadata.MinValue;
                return true;
            }
        }
        if (value > (double)metadata.MaxNumericValue)
        {
            if (options.Checked)
            {
                result = null;
                return false;
            }
            if (options.Saturating)
            {
                result = metadata.MaxValue;
                return true;
            }
        }

        // Negative values go through long and the rest through ulong, so an enum based on ulong
        // can still take values above long.MaxValue. Example: with bounds -2 and 3, -1.5 passes
        // both checks, ToInt64 truncates it to -1 and Enum.ToObject builds the enum value -1.
        if (value < 0)
        {
            var successful = ToInt64(value, options, out long signed);
            result = (Enum)Enum.ToObject(enumType, signed);
            // result is built even when the inner conversion fails, from the 0 it left in its out
            // value, so callers must check the return value.
            return successful;
        }
        else
        {
            var successful = ToUInt64(value, options, out ulong unsigned);
            result = (Enum)Enum.ToObject(enumType, unsigned);
            return successful;
        }
    }
}
