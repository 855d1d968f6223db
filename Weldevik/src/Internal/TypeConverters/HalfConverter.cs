/*
 * Converts a Half to the other supported types, using the same fail, clamp or cast pattern as the
 * double converter: Checked fails an out-of-range or NaN input before Saturating can clamp it, and
 * with neither flag the value reaches a plain cast. Because Half's finite range is only ±65504,
 * many targets need one bound or none. Int32 and the wider signed types check only for NaN and
 * infinity, and the unsigned types from UInt16 up and char check only the low bound. Widening to
 * float and double is exact, and decimal, BigInteger and Complex are reached through float.
 * ToUInt128 and ToEnum reuse ToInt128, ToInt64 and ToUInt64 with the same options.
 */
using Weldevik.Conversion;
using Weldevik.IO;
using System;
using System.Numerics;

namespace Weldevik.Internal.TypeConverters;

internal class HalfConverter : BaseConverter<Half>
{
    protected override bool ToString(Half value, ConversionOptions options, out string result)
    {
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override bool ToByteArray(Half value, ConversionOptions options, out byte[] result)
    {
        result = BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override bool ToBoolean(Half value, ConversionOptions options, out bool result)
    {
        // NaN and both infinities compare unequal to zero and so give true; negative zero equals
        // zero and gives false.
        result = value != (Half)0;
        return true;
    }

    protected override bool ToSByte(Half value, ConversionOptions options, out sbyte result)
    {
        // Checked is tested before Saturating, so with both set an out-of-range value fails
        // instead of clamping; NaN is caught only when Checked is set.
        if (value < sbyte.MinValue || options.Checked && Half.IsNaN(value))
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

        // Example: Half 200 is above 127, so with only Saturating set it returns 127, and with
        // Checked set it returns false and 0.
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

        // The cast truncates toward zero, so 3.75 gives 3 and -3.75 gives -3.
        result = (sbyte)value;
        return true;
    }

    protected override bool ToInt16(Half value, ConversionOptions options, out short result)
    {
        // short.MinValue, which is -32768, is exact in Half. short.MaxValue rounds to 32768 in
        // Half, so the high check includes that value (>=).
        if (value < (Half)short.MinValue || options.Checked && Half.IsNaN(value))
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
        if (value >= (Half)short.MaxValue)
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

    /// <summary>
    /// Half's magnitude never exceeds 65504, which fits in int and every wider signed type, so only
    /// NaN and infinity need a check.
    /// </summary>
    protected override bool ToInt32(Half value, ConversionOptions options, out int result)
    {
        // Saturating has no branch here: any finite Half fits, so there is nothing to clamp, and
        // non-finite input with only Saturating set reaches the cast.
        if (options.Checked && !Half.IsFinite(value))
        {
            result = 0;
            return false;
        }
        result = (int)value;
        return true;
    }

    protected override bool ToInt64(Half value, ConversionOptions options, out long result)
    {
        if (options.Checked && !Half.IsFinite(value))
        {
            result = 0;
            return false;
        }
        result = (long)value;
        return true;
    }

    protected override bool ToInt128(Half value, ConversionOptions options, out Int128 result)
    {
        if (options.Checked && !Half.IsFinite(value))
        {
            result = 0;
            return false;
        }
        result = (Int128)value;
        return true;
    }

    protected override bool ToByte(Half value, ConversionOptions options, out byte result)
    {
        // byte.MinValue is 0, so any negative value takes this branch; -1 with Saturating gives 0,
        // while -0 is not less than 0 and passes to the cast.
        if (value < byte.MinValue || options.Checked && Half.IsNaN(value))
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
        // Half holds 255 exactly, so this tests the true bound; 256 and above, including positive
        // infinity, take this branch.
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

    /// <summary>
    /// ushort.MaxValue is 65535 and Half's largest finite value is 65504, so only the low bound is
    /// checked. Positive infinity goes through the cast unless Checked is set.
    /// </summary>
    protected override bool ToUInt16(Half value, ConversionOptions options, out ushort result)
    {
        if (value < (Half)ushort.MinValue || options.Checked && !Half.IsFinite(value))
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

        // With neither flag set, negative values fall through the first block to this cast.
        result = (ushort)value;
        return true;
    }

    protected override bool ToUInt32(Half value, ConversionOptions options, out uint result)
    {
        // uint, ulong and UInt128 each hold 65504, so only the low bound is tested, as in
        // ToUInt16; Checked also rejects NaN and both infinities.
        if (value < (Half)uint.MinValue || options.Checked && !Half.IsFinite(value))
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

        result = (uint)value;
        return true;
    }

    protected override bool ToUInt64(Half value, ConversionOptions options, out ulong result)
    {
        if (value < (Half)ulong.MinValue || options.Checked && !Half.IsFinite(value))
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

        result = (ulong)value;
        return true;
    }

    protected override bool ToUInt128(Half value, ConversionOptions options, out UInt128 result)
    {
        if (value < (Half)UInt128.MinValue || options.Checked && !Half.IsFinite(value))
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

            // With neither flag set, negative values go through ToInt128 and are reinterpreted as
            // unsigned, so -3 gives Int128 -3 and then 2^128 - 3.
            var successful = ToInt128(value, options, out Int128 signed);
            result = successful ? (UInt128)signed : default;
            return successful;
        }

        result = (UInt128)value;
        return true;
    }

    protected override bool ToSingle(Half value, ConversionOptions options, out float result)
    {
        // Every Half value, including subnormals, NaN and infinities, is exact in float, so this
        // widening loses nothing; the same holds for double below.
        result = (float)value;
        return true;
    }

    protected override bool ToDouble(Half value, ConversionOptions options, out double result)
    {
        result = (double)value;
        return true;
    }

    protected override bool ToDecimal(Half value, ConversionOptions options, out decimal result)
    {
        // The value passes through float, which holds every Half exactly, so any rounding comes
        // only from the float-to-decimal conversion.
        result = (decimal)(float)value;
        return true;
    }

    protected override bool ToBigInteger(Half value, ConversionOptions options, out BigInteger result)
    {
        // The BigInteger constructor keeps the float's integer part, so 2.5 gives 2; NaN and
        // infinities make it throw OverflowException.
        result = new BigInteger((float)value);
        return true;
    }

    protected override bool ToComplex(Half value, ConversionOptions options, out System.Numerics.Complex result)
    {
        // The float widens implicitly to a Complex whose imaginary part is 0.
        result = (float)value;
        return true;
    }

    protected override bool ToChar(Half value, ConversionOptions options, out char result)
    {
        // Half's largest finite value, 65504, is below char.MaxValue, 65535, so only the low bound
        // is checked; Checked also rejects NaN and both infinities.
        if (value < (Half)char.MinValue || options.Checked && !Half.IsFinite(value))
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

        // In range, the value is truncated, so 65.5 gives 65, which is 'A'.
        result = (char)value;
        return true;
    }

    protected override bool ToEnum(Type enumType, Half value, ConversionOptions options, out Enum? result)
    {
        EnumMetadata metadata = EnumMetadata.GetMetadata(enumType);
        // Both sides are compared as double, so enum bounds far beyond Half's ±65504 range stay
        // finite instead of turning into Half infinity.
        if ((double)value < (double)metadata.MinNumericValue)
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
        if ((double)value > (double)metadata.MaxNumericValue)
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

        // As in the double converter, negative values go through long and the rest through ulong.
        // The same options apply again there, so Checked in ToUInt64 rejects NaN, which fails
        // every comparison above.
        if ((double)value < 0)
        {
            var successful = ToInt64(value, options, out long signed);
            // result is built from the inner out value even when the inner method fails, in which
            // case it wraps 0.
            result = (Enum)Enum.ToObject(enumType, signed);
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
