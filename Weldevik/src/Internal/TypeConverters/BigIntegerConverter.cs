/*
 * Converts a BigInteger into the other types that the base converter's TryConvert dispatches on,
 * by overriding its per-target hooks. Targets not overridden here, such as DateTime or Guid, keep
 * the base behaviour, while base hooks such as ToRune and ToIntPtr go back through TryConvert and
 * land in ToInt32 or ToInt64 below. Each numeric hook first compares the value with the target's
 * range. Outside that range, options.Checked makes the hook report failure with a zero or default
 * result, and otherwise options.Saturating clamps the value to the nearest bound. Checked is
 * tested before Saturating, so it wins when both are set; with neither set, control falls through
 * to a cast. The static bound fields are read-only and shared by all instances.
 */
using System;
using System.Numerics;

namespace Weldevik.Internal.TypeConverters;

/// <summary>The type-converter for <see langword="BigInteger"/>.</summary>
/// <inheritdoc/>
internal class BigIntegerConverter : BaseConverter<BigInteger>
{
    /// <summary>
    /// The Half, float, double and decimal bounds are held as BigInteger, so the range checks
    /// compare exactly without first converting the value. For Half they are -65504 and 65504, so
    /// 70000 counts as out of range.
    /// </summary>
    private static readonly BigInteger _halfMinValue = new((double)Half.MinValue);
    private static readonly BigInteger _halfMaxValue = new((double)Half.MaxValue);

    /// <summary>
    /// float.MinValue and float.MaxValue (about ±3.4e38) are integral, so constructing BigInteger
    /// from them is exact.
    /// </summary>
    private static readonly BigInteger _singleMinValue = new((float)float.MinValue);
    private static readonly BigInteger _singleMaxValue = new((float)float.MaxValue);

    private static readonly BigInteger _doubleMinValue = new(double.MinValue);
    private static readonly BigInteger _doubleMaxValue = new(double.MaxValue);

    /// <summary>
    /// decimal.MinValue and decimal.MaxValue are integers (±(2^96 - 1)), so these bounds are exact
    /// as well.
    /// </summary>
    private static readonly BigInteger _decimalMinValue = new(decimal.MinValue);
    private static readonly BigInteger _decimalMaxValue = new(decimal.MaxValue);

    protected override bool ToString(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out string? result)
    {
        // The format and provider come from the options, so a format of "X" yields hexadecimal
        // digits. This hook never reports failure.
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override bool ToByteArray(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out byte[]? result)
    {
        // The byte order is taken from options.Endianness. Success is reported unconditionally.
        result = IO.BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override bool ToBoolean(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out bool result)
    {
        // Any non-zero value, negatives included, maps to true: -5 gives true and 0 gives false.
        result = value != 0;
        return true;
    }

    protected override bool ToSByte(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out sbyte result)
    {
        // The else-if is used because a value can't be both below the minimum and above the
        // maximum. With neither option set, control leaves this block and reaches the cast.
        if (value < sbyte.MinValue)
        {
            if (options.Checked)
            {
                // Under Checked an out-of-range value is a reported failure, not an exception. The
                // out parameter still has to be assigned, hence the 0.
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                // Saturation clamps to the nearest bound, so -200 becomes -128.
                result = sbyte.MinValue;
                return true;
            }
        }
        else if (value > sbyte.MaxValue)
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

        // Reached for in-range values, and for out-of-range values when neither option is set. For
        // the latter, BigInteger's explicit conversion to sbyte throws OverflowException, for
        // example for 200.
        result = (sbyte)value;
        return true;
    }

    protected override bool ToInt16(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out short result)
    {
        if (value < short.MinValue)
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
        else if (value > short.MaxValue)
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

    protected override bool ToInt32(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out int result)
    {
        // With Saturating, 3000000000 lies above int.MaxValue and becomes 2147483647.
        if (value < int.MinValue)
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
        else if (value > int.MaxValue)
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

        // As in ToSByte, BigInteger's explicit conversion to int throws OverflowException for an
        // out-of-range value that reaches here.
        result = (int)value;
        return true;
    }

    protected override bool ToInt64(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out long result)
    {
        if (value < long.MinValue)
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
        else if (value > long.MaxValue)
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

    protected override bool ToInt128(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Int128 result)
    {
        if (value < Int128.MinValue)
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
        else if (value > Int128.MaxValue)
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

        result = (Int128)value;
        return true;
    }

    protected override bool ToByte(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out byte result)
    {
        // byte's minimum is zero, so the lower check is against 0 and saturation yields 0.
        if (value < 0)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = 0;
                return true;
            }
        }
        else if (value > byte.MaxValue)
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

        // The detour through long means the first cast throws only for values outside long's
        // range. A value such as 300, which fits in long but not byte, is then narrowed by the
        // long-to-byte cast; in an unchecked context that keeps the low 8 bits and gives 44.
        result = (byte)(long)value;
        return true;
    }

    protected override bool ToUInt16(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out ushort result)
    {
        if (value < 0)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = 0;
                return true;
            }
        }
        else if (value > ushort.MaxValue)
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

        // As in ToByte, 70000 passes through long and, in an unchecked context, wraps to 4464.
        result = (ushort)(long)value;
        return true;
    }

    protected override bool ToUInt32(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out uint result)
    {
        if (value < 0)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = 0;
                return true;
            }
        }
        else if (value > uint.MaxValue)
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

        // Through long, 4294967296 (uint.MaxValue + 1) narrows to 0 in an unchecked context.
        result = (uint)(long)value;
        return true;
    }

    protected override bool ToUInt64(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out ulong result)
    {
        if (value < 0)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = 0;
                return true;
            }
        }
        else if (value > ulong.MaxValue)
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

        // This cast is direct because ulong's range exceeds long's, and a cast through long would
        // throw for values above long.MaxValue.
        result = (ulong)value;
        return true;
    }

    protected override bool ToUInt128(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out UInt128 result)
    {
        // Zero is the UInt128 minimum, so only negative values are below range.
        if (value < 0)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = UInt128.MinValue;
                return true;
            }

            // With neither option set, a negative value is converted to Int128 with the same
            // options and then reinterpreted as UInt128. For example, -1 becomes Int128 -1 and
            // then, in an unchecked context, UInt128.MaxValue.
            var succeeded = ToInt128(value, options, out var int128);
            result = succeeded ? (UInt128)int128 : default;
            return succeeded;
        }
        else if (value > UInt128.MaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = UInt128.MaxValue;
                return true;
            }
        }

        result = (UInt128)value;
        return true;
    }

    protected override bool ToHalf(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Half result)
    {
        // The bounds are ±65504, the largest finite Half values, so saturation returns those
        // finite extremes rather than infinity.
        if (value < _halfMinValue)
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
        else if (value > _halfMaxValue)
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

        // The value is narrowed to float first and then to Half. With neither option set, 70000
        // becomes float 70000 and then rounds to Half positive infinity, because it exceeds Half's
        // finite range.
        result = (Half)(float)value;
        return true;
    }

    protected override bool ToSingle(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out float result)
    {
        if (value < _singleMinValue)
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
        else if (value > _singleMaxValue)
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

        // For values beyond float's range, BigInteger's explicit conversion to float yields an
        // infinity rather than throwing. Out-of-range input with neither option set therefore
        // gives ±infinity.
        result = (float)value;
        return true;
    }

    protected override bool ToDouble(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out double result)
    {
        if (value < _doubleMinValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = double.MinValue;
                return true;
            }
        }
        else if (value > _doubleMaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = double.MaxValue;
                return true;
            }
        }

        // As with float, an out-of-range value reaching this cast becomes positive or negative
        // infinity rather than causing an exception.
        result = (double)value;
        return true;
    }

    protected override bool ToDecimal(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out decimal result)
    {
        if (value < _decimalMinValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = decimal.MinValue;
                return true;
            }
        }
        else if (value > _decimalMaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = decimal.MaxValue;
                return true;
            }
        }

        // BigInteger's explicit conversion to decimal throws OverflowException for values outside
        // decimal's range, and that is what happens here when neither option is set.
        result = (decimal)value;
        return true;
    }

    protected override bool ToComplex(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Complex result)
    {
        // Complex's real part is a double, so the double bounds are reused. A saturated result is
        // double.MinValue or double.MaxValue, converted implicitly to a Complex with a zero
        // imaginary part.
        if (value < _doubleMinValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = double.MinValue;
                return true;
            }
        }
        else if (value > _doubleMaxValue)
        {
            if (options.Checked)
            {
                result = 0;
                return false;
            }

            if (options.Saturating)
            {
                result = double.MaxValue;
                return true;
            }
        }

        // The imaginary part is always zero; only the real part carries the value.
        result = new((double)value, 0);
        return true;
    }

    protected override bool ToChar(BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out char result)
    {
        // char.MinValue is 0 and char.MaxValue is 65535, so this is effectively a sign check
        // followed by an upper check.
        if (value < char.MinValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = char.MinValue;
                return true;
            }
        }
        else if (value > char.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = char.MaxValue;
                return true;
            }
        }

        // As in ToByte, narrowing goes through long, so 65536 becomes '\0' in an unchecked
        // context.
        result = (char)(long)value;
        return true;
    }

    protected override bool ToEnum(Type enumType, BigInteger value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Enum? result)
    {
        // The enum's numeric bounds come from EnumMetadata and are lifted to BigInteger for the
        // comparisons that follow.
        var em = EnumMetadata.GetMetadata(enumType);

        if (value < new BigInteger(em.MinNumericValue))
        {
            if (options.Checked)
            {
                result = null;
                return false;
            }

            if (options.Saturating)
            {
                // When saturating, the hook returns the metadata's own MinValue or MaxValue rather
                // than building an enum value from the numeric bound.
                result = em.MinValue;
                return true;
            }
        }

        if (value > new BigInteger(em.MaxNumericValue))
        {
            if (options.Checked)
            {
                result = null;
                return false;
            }

            if (options.Saturating)
            {
                result = em.MaxValue;
                return true;
            }
        }

        // Negative values go through ToInt64 and the rest through ToUInt64, so an enum backed by
        // ulong can receive values above long.MaxValue. Enum.ToObject then builds the enum from
        // that integer. The same options are passed on, so those hooks' long and ulong range rules
        // apply on top of the enum's own bounds.
        if (value < 0)
        {
            var convertResult = ToInt64(value, options, out var int64Result);
            result = (Enum)Enum.ToObject(enumType, int64Result);
            return convertResult;
        }
        else
        {
            var convertResult = ToUInt64(value, options, out var uint64Result);
            result = (Enum)Enum.ToObject(enumType, uint64Result);
            return convertResult;
        }
    }
}
