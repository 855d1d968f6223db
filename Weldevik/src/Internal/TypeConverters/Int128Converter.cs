/*
 * Turns an Int128 into text, bytes, a bool, most numeric types, char and enum values described by
 * EnumMetadata. The narrowing methods share one shape. A low-bound test comes first, then a
 * high-bound test. Each test returns false with a zeroed result under Checked, or the target's
 * limit under Saturating. Anything that passes both tests, or that neither flag catches, goes to a
 * plain cast. Targets whose range holds every Int128 value, such as float, double and BigInteger,
 * skip the tests and ignore both flags. ToEnum calls none of the other methods and narrows to long
 * itself.
 */
using Weldevik.Conversion;
using Weldevik.IO;
using System;
using System.Numerics;

namespace Weldevik.Internal.TypeConverters;

/// <summary>
/// Converts an Int128 to each supported target. The bounds are compared exactly as Int128, apart
/// from the floating-point limits, which go through Int128 casts.
/// </summary>
internal class Int128Converter : BaseConverter<Int128>
{
    protected override bool ToString(Int128 value, ConversionOptions options, out string result)
    {
        // Format and FormatProvider both reach Int128.ToString, so culture settings can change the
        // digits' grouping or sign text.
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override bool ToByteArray(Int128 value, ConversionOptions options, out byte[] result)
    {
        // The byte order of the output is chosen by options.Endianness, which is passed straight
        // to BinaryConverter.GetBytes.
        result = BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override bool ToBoolean(Int128 value, ConversionOptions options, out bool result)
    {
        // Any nonzero value, negative ones included, gives true.
        result = value != (Int128)0;
        return true;
    }

    protected override bool ToSByte(Int128 value, ConversionOptions options, out sbyte result)
    {
        // sbyte.MinValue widens implicitly to Int128, so the comparison is exact with no rounding.
        if (value < sbyte.MinValue)
        {
            if (options.Checked)
            {
                result = 0;
                // Checked is tested before Saturating, so when both flags are set the method fails
                // rather than clamps.
                return false;
            }
            if (options.Saturating)
            {
                result = sbyte.MinValue;
                return true;
            }
        }
        // This is a separate if rather than an else-if, but no value can be below the minimum and
        // above the maximum at once.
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

        // Reached for in-range values and for out-of-range values when neither flag is set. In the
        // default unchecked context the cast keeps the low 8 bits, so 200 becomes -56, while
        // Saturating would give 127.
        result = (sbyte)value;
        return true;
    }

    protected override bool ToInt16(Int128 value, ConversionOptions options, out short result)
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

        // Without either flag, 40000 keeps its low 16 bits here and becomes -25536. With
        // Saturating it becomes 32767.
        result = (short)value;
        return true;
    }

    protected override bool ToInt32(Int128 value, ConversionOptions options, out int result)
    {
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

    protected override bool ToInt64(Int128 value, ConversionOptions options, out long result)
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
        // A value of 2^63 is the smallest input that takes this branch. Saturating maps it to
        // long.MaxValue, which is 2^63 - 1.
        if (value > long.MaxValue)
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

    protected override bool ToByte(Int128 value, ConversionOptions options, out byte result)
    {
        // byte.MinValue is 0, so this is a sign test. For example, -1 gives 0 under Saturating,
        // and 255 through the cast when neither flag is set.
        if (value < byte.MinValue)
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

    protected override bool ToUInt16(Int128 value, ConversionOptions options, out ushort result)
    {
        if (value < ushort.MinValue)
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

    protected override bool ToUInt32(Int128 value, ConversionOptions options, out uint result)
    {
        if (value < uint.MinValue)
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

    protected override bool ToUInt64(Int128 value, ConversionOptions options, out ulong result)
    {
        // ulong.MinValue and ulong.MaxValue both widen exactly to Int128, because Int128 holds
        // every ulong value.
        if (value < ulong.MinValue)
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
        if (value > ulong.MaxValue)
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

    protected override bool ToUInt128(Int128 value, ConversionOptions options, out UInt128 result)
    {
        // UInt128.MinValue is 0, so this is a sign check. With neither Checked nor Saturating set,
        // the cast reinterprets, so -1 becomes UInt128.MaxValue.
        if (value < (Int128)UInt128.MinValue)
        {
            // Only this low branch exists. Int128.MaxValue is below UInt128.MaxValue, so no Int128
            // can exceed the target's range.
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
        }

        // Every non-negative Int128 fits in UInt128 unchanged. Negative values reach this line
        // only when neither flag is set.
        result = (UInt128)value;
        return true;
    }

    protected override bool ToHalf(Int128 value, ConversionOptions options, out Half result)
    {
        // Half.MinValue and Half.MaxValue, ±65504, are whole numbers, so the Int128 cast of each
        // limit is exact.
        if (value < (Int128)Half.MinValue)
        {
            if (options.Checked)
            {
                // default for Half is positive zero, matching the zeroed result the integer
                // methods give on failure.
                result = default;
                return false;
            }
            if (options.Saturating)
            {
                result = Half.MinValue;
                return true;
            }
        }
        if (value > (Int128)Half.MaxValue)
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

        // Values inside ±65504 can still round, because Half keeps 11 significant bits. For
        // example, 2049 lies halfway between 2048 and 2050 and rounds to 2048.
        result = (Half)value;
        return true;
    }

    /// <summary>
    /// Int128's range fits within float and double, so only precision is lost here, never range.
    /// </summary>
    protected override bool ToSingle(Int128 value, ConversionOptions options, out float result)
    {
        result = (float)value;
        return true;
    }

    protected override bool ToDouble(Int128 value, ConversionOptions options, out double result)
    {
        // Every Int128 is within double's range, but only integers up to 2^53 are exact. For
        // example, 2^53 + 1 rounds to 2^53.
        result = (double)value;
        return true;
    }

    /// <summary>
    /// decimal.MaxValue is 2^96 - 1, which fits exactly in Int128, so these bounds are precise.
    /// </summary>
    protected override bool ToDecimal(Int128 value, ConversionOptions options, out decimal result)
    {
        if (value < (Int128)decimal.MinValue)
        {
            if (options.Checked)
            {
                // The result is zeroed with 0 here rather than default, which gives the same
                // decimal value.
                result = 0;
                return false;
            }
            if (options.Saturating)
            {
                result = decimal.MinValue;
                return true;
            }
        }

        if (value > (Int128)decimal.MaxValue)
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

        // Values within ±(2^96 - 1) convert exactly, because decimal stores a 96-bit integer with
        // a scale of zero.
        result = (decimal)value;
        return true;
    }

    protected override bool ToBigInteger(Int128 value, ConversionOptions options, out BigInteger result)
    {
        // BigInteger has no fixed range, so this conversion needs no bounds checks and ignores
        // both flags.
        result = (BigInteger)value;
        return true;
    }

    /// <summary>
    /// Complex has double parts, so values above 2^53 lose low-order bits.
    /// </summary>
    protected override bool ToComplex(Int128 value, ConversionOptions options, out System.Numerics.Complex result)
    {
        result = (double)value;
        return true;
    }

    protected override bool ToChar(Int128 value, ConversionOptions options, out char result)
    {
        // char.MinValue and char.MaxValue widen to Int128 as the numbers 0 and 65535.
        if (value < char.MinValue)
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

        // When neither flag is set, out-of-range values keep only their low 16 bits. For example,
        // 65601 becomes 65.
        result = (char)value;
        return true;
    }

    /// <summary>
    /// After the bounds checks the value is narrowed to long. That narrowing can lose bits when the
    /// metadata bounds lie outside long's range or when the value passes the checks without
    /// clamping.
    /// </summary>
    protected override bool ToEnum(Type enumType, Int128 value, ConversionOptions options, out Enum? result)
    {
        EnumMetadata metadata = EnumMetadata.GetMetadata(enumType);
        // The metadata bounds are cast to Int128 so that the comparison happens in the value's own
        // type.
        if (value < (Int128)metadata.MinNumericValue)
        {
            if (options.Checked)
            {
                // On failure this method sets the result to null rather than to a zeroed value,
                // unlike the numeric targets.
                result = null;
                return false;
            }
            if (options.Saturating)
            {
                // Saturation returns the metadata's stored enum object directly, without going
                // through Enum.ToObject.
                result = metadata.MinValue;
                return true;
            }
        }
        if (value > (Int128)metadata.MaxNumericValue)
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

        // An enum with a ulong underlying type and a value above long.MaxValue becomes negative in
        // this cast before Enum.ToObject sees it.
        result = (Enum)Enum.ToObject(enumType, (long)value);
        // No nested conversion can report failure on this path, so it always succeeds once the
        // bounds checks pass or are bypassed. This differs from the double and Half converters,
        // whose negative-value path can fail.
        return true;
    }
}
