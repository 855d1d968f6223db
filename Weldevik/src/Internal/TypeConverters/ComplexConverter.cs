/*
 * Converts a System.Numerics.Complex into other types through BaseConverter<Complex> overrides,
 * each returning true on success with the value in its out parameter. Every numeric, character and
 * enum target is taken from the real part alone, and the imaginary part is dropped; only ToBoolean
 * looks at both parts. Narrowing targets share one pattern driven by ConversionOptions: when the
 * real part is out of range, the conversion fails with false if Checked is set, clamps to the
 * target's limit if only Saturating is set, and otherwise falls through to a plain cast. ToEnum
 * and ToUInt128 reuse this class's integer overrides.
 */
using System;
using System.Numerics;
using Weldevik.Conversion;

namespace Weldevik.Internal.TypeConverters;

internal class ComplexConverter : BaseConverter<Complex>
{
    protected override bool ToString(Complex value, ConversionOptions options, out string result)
    {
        // Formatting is delegated to ComplexUtils with the format and provider from the options,
        // and this override reports no failure of its own.
        result = ComplexUtils.ToString(value, options.Format, options.FormatProvider);
        return true;
    }

    protected override bool ToByteArray(Complex value, ConversionOptions options, out byte[] result)
    {
        // Byte layout comes from the shared binary helper, with byte order taken from the
        // requested endianness.
        result = IO.BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override bool ToBoolean(Complex value, ConversionOptions options, out bool result)
    {
        // The result is false only when both parts are exactly zero, so (0, 2) and (-0.5, 0) both
        // give true. NaN in either part compares unequal to 0, so it also gives true.
        result = !(value.Real == 0 && value.Imaginary == 0);
        return true;
    }
    
    protected override bool ToSByte(Complex value, ConversionOptions options, out sbyte result)
    {
        // Only the real part is used: 3.7 + 9i becomes 3, because the final cast truncates toward
        // zero.
        double l = value.Real;

        // Checked is tested before Saturating in each branch, so when both are set, out-of-range
        // input fails rather than clamps. A NaN real part fails both comparisons and goes straight
        // to the cast, whatever the options.
        if (l < sbyte.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = sbyte.MinValue; return true; }
        }
        else if (l > sbyte.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = sbyte.MaxValue; return true; }
        }
        // This line is reached for in-range values, and for out-of-range values when neither
        // option is set. In the second case the result comes from an unchecked double cast and is
        // neither clamped nor reported.
        result = (sbyte)l;
        return true;
    }
    
    protected override bool ToInt16(Complex value, ConversionOptions options, out short result)
    {
        double l = value.Real;

        if (l < short.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = short.MinValue; return true; }
        }
        else if (l > short.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = short.MaxValue; return true; }
        }
        result = (short)l;
        return true;
    }

    protected override bool ToInt32(Complex value, ConversionOptions options, out int result)
    {
        double l = value.Real;

        if (l < int.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = int.MinValue; return true; }
        }
        else if (l > int.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = int.MaxValue; return true; }
        }
        result = (int)l;
        return true;
    }

    protected override bool ToInt64(Complex value, ConversionOptions options, out long result)
    {
        double l = value.Real;

        if (l < long.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = long.MinValue; return true; }
        }
        else if (l > long.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = long.MaxValue; return true; }
        }
        result = (long)l;
        return true;
    }

    protected override bool ToInt128(Complex value, ConversionOptions options, out Int128 result)
    {
        double l = value.Real;

        // The Int128 limits are converted to double so that both sides of each comparison have the
        // same type.
        if (l < (double)Int128.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = Int128.MinValue; return true; }
        }
        else if (l > (double)Int128.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = Int128.MaxValue; return true; }
        }
        result = (Int128)l;
        return true;
    }

    protected override bool ToByte(Complex value, ConversionOptions options, out byte result)
    {
        double l = value.Real;

        // Unsigned targets use 0 as the lower bound, so any negative real part counts as out of
        // range, even -0.5, which would truncate to 0.
        if (l < 0)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = byte.MinValue; return true; }
        }
        else if (l > byte.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = byte.MaxValue; return true; }
        }
        result = (byte)l;
        return true;
    }

    protected override bool ToUInt16(Complex value, ConversionOptions options, out ushort result)
    {
        double l = value.Real;

        if (l < 0)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = ushort.MinValue; return true; }
        }
        else if (l > ushort.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = ushort.MaxValue; return true; }
        }
        result = (ushort)l;
        return true;
    }

    protected override bool ToUInt32(Complex value, ConversionOptions options, out uint result)
    {
        double l = value.Real;

        if (l < 0)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = uint.MinValue; return true; }
        }
        else if (l > uint.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = uint.MaxValue; return true; }
        }
        result = (uint)l;
        return true;
    }

    protected override bool ToUInt64(Complex value, ConversionOptions options, out ulong result)
    {
        double l = value.Real;

        if (l < 0)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = ulong.MinValue; return true; }
        }
        else if (l > ulong.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = ulong.MaxValue; return true; }
        }
        result = (ulong)l;
        return true;
    }

    protected override bool ToUInt128(Complex value, ConversionOptions options, out UInt128 result)
    {
        double l = value.Real;

        if (l < 0)
        {
            if (options.Checked) { result = default; return false; }
            if (options.Saturating) { result = UInt128.MinValue; return true; }
            
            // With neither option set, a negative real part goes through ToInt128, and the Int128
            // is then cast to UInt128. In an unchecked context this wraps, so -1 maps to
            // UInt128.MaxValue.
            bool success = ToInt128(value, options, out var intVal);
            result = success ? (UInt128)intVal : default;
            return success;
        }
        else if (l > (double)UInt128.MaxValue)
        {
            if (options.Checked) { result = default; return false; }
            if (options.Saturating) { result = UInt128.MaxValue; return true; }
        }
        result = (UInt128)l;
        return true;
    }

    protected override bool ToHalf(Complex value, ConversionOptions options, out Half result)
    {
        double l = value.Real;

        // Half's limits (±65504) are widened through float to compare with the double real part.
        // With neither option set, a larger value such as 70000 casts to infinity.
        if (l < (float)Half.MinValue)
        {
            if (options.Checked) { result = default; return false; }
            if (options.Saturating) { result = Half.MinValue; return true; }
        }
        else if (l > (float)Half.MaxValue)
        {
            if (options.Checked) { result = default; return false; }
            if (options.Saturating) { result = Half.MaxValue; return true; }
        }
        result = (Half)l;
        return true;
    }

    protected override bool ToSingle(Complex value, ConversionOptions options, out float result)
    {
        double l = value.Real;

        // With neither option set, a real part beyond float's range casts to an infinity of the
        // same sign.
        if (l < float.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = float.MinValue; return true; }
        }
        else if (l > float.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = float.MaxValue; return true; }
        }
        result = (float)l;
        return true;
    }

    protected override bool ToDouble(Complex value, ConversionOptions options, out double result)
    {
        // No range check is needed, because the real part is already a double; it is returned
        // unchanged, NaN and infinities included.
        result = value.Real;
        return true;
    }

    protected override bool ToDecimal(Complex value, ConversionOptions options, out decimal result)
    {
        double l = value.Real;

        // The decimal limits (about ±7.9e28) are compared as doubles. With neither option set, an
        // out-of-range or NaN real part reaches the decimal cast, which throws OverflowException.
        if (l < (double)decimal.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = decimal.MinValue; return true; }
        }
        else if (l > (double)decimal.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = decimal.MaxValue; return true; }
        }
        result = (decimal)l;
        return true;
    }

    protected override bool ToBigInteger(Complex value, ConversionOptions options, out BigInteger result)
    {
        // BigInteger has no range limit, so no option is consulted. The fraction is truncated, and
        // a NaN or infinite real part makes the constructor throw OverflowException.
        result = new BigInteger(value.Real);
        return true;
    }

    protected override bool ToChar(Complex value, ConversionOptions options, out char result)
    {
        double l = value.Real;

        // '\0' is the lowest char, so negative input saturates to it, while values above 65535
        // saturate to char.MaxValue.
        if (l < 0)
        {
            if (options.Checked) { result = '\0'; return false; }
            if (options.Saturating) { result = '\0'; return true; }
        }
        else if (l > char.MaxValue)
        {
            if (options.Checked) { result = '\0'; return false; }
            if (options.Saturating) { result = char.MaxValue; return true; }
        }
        result = (char)l;
        return true;
    }

    protected override bool ToEnum(Type enumType, Complex value, ConversionOptions options, out Enum? result)
    {
        double l = value.Real;
        // EnumMetadata supplies the numeric limits and the extreme members for the requested enum
        // type, and the limits are compared as doubles.
        var attr = EnumMetadata.GetMetadata(enumType);

        // The two range checks are separate ifs rather than an else-if chain. With neither option
        // set, control passes both checks and continues.
        if (l < (double)attr.MinNumericValue)
        {
            if (options.Checked) { result = null; return false; }
            if (options.Saturating) { result = attr.MinValue; return true; }
        }

        if (l > (double)attr.MaxNumericValue)
        {
            if (options.Checked) { result = null; return false; }
            if (options.Saturating) { result = attr.MaxValue; return true; }
        }

        // The sign chooses the integer path, so Enum.ToObject receives a long for negative values
        // and a ulong otherwise: -3.2 goes through ToInt64 as -3, and 5.9 goes through ToUInt64 as
        // 5. The helper's success flag is returned as this method's result.
        if (l < 0)
        {
            bool i = ToInt64(value, options, out var longValue);
            result = (Enum)Enum.ToObject(enumType, longValue);
            return i;
        }

        bool b = ToUInt64(value, options, out var ulongValue);
        result = (Enum)Enum.ToObject(enumType, ulongValue);
        return b;
    }
}
