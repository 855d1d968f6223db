/*
 * Converts a decimal into other types through BaseConverter<decimal> overrides that report success
 * as a bool and return the value through an out parameter. Narrowing targets follow a shared
 * pattern: an out-of-range value fails when ConversionOptions.Checked is set, clamps to the
 * target's limit when only Saturating is set, and otherwise reaches an explicit cast. Targets
 * whose range holds every decimal (float, double, BigInteger and Complex) skip the checks. ToEnum
 * and ToUInt128 reuse this class's integer overrides.
 */
using System;
using System.Numerics;
using Weldevik.Conversion;

namespace Weldevik.Internal.TypeConverters;

internal class DecimalConverter : BaseConverter<decimal>
{
    protected override bool ToString(decimal value, ConversionOptions options, out string result)
    {
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override bool ToByteArray(decimal value, ConversionOptions options, out byte[] result)
    {
        result = IO.BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override bool ToBoolean(decimal value, ConversionOptions options, out bool result)
    {
        result = value != 0;
        return true;
    }
    
    protected override bool ToSByte(decimal value, ConversionOptions options, out sbyte result)
    {
        // Checked wins over Saturating when both are set. With neither set, an out-of-range value
        // reaches the cast, and a decimal-to-integer cast throws OverflowException rather than
        // wrapping.
        if (value < sbyte.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = sbyte.MinValue; return true; }
        }
        else if (value > sbyte.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = sbyte.MaxValue; return true; }
        }
        // Fractions are truncated toward zero, so -7.9m gives -7.
        result = (sbyte)value;
        return true;
    }
    
    protected override bool ToInt16(decimal value, ConversionOptions options, out short result)
    {
        if (value < short.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = short.MinValue; return true; }
        }
        else if (value > short.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = short.MaxValue; return true; }
        }
        result = (short)value;
        return true;
    }

    protected override bool ToInt32(decimal value, ConversionOptions options, out int result)
    {
        if (value < int.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = int.MinValue; return true; }
        }
        else if (value > int.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = int.MaxValue; return true; }
        }
        result = (int)value;
        return true;
    }

    protected override bool ToInt64(decimal value, ConversionOptions options, out long result)
    {
        if (value < long.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = long.MinValue; return true; }
        }
        else if (value > long.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = long.MaxValue; return true; }
        }
        result = (long)value;
        return true;
    }

    protected override bool ToInt128(decimal value, ConversionOptions options, out Int128 result)
    {
        if ((Int128)value < Int128.MinValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = Int128.MinValue; return true; }
        }
        else if ((Int128)value > Int128.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = Int128.MaxValue; return true; }
        }
        // The cast truncates any fraction, and every decimal fits in Int128, because decimal's
        // magnitude stays below about 7.9e28.
        result = (Int128)value;
        return true;
    }

    protected override bool ToByte(decimal value, ConversionOptions options, out byte result)
    {
        // The bounds are compared before truncation, so -0.5m and 255.5m count as out of range
        // even though truncating them would give 0 and 255.
        if (value < 0)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = byte.MinValue; return true; }
        }
        else if (value > byte.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = byte.MaxValue; return true; }
        }
        // The value goes through long before byte. An in-range value simply loses its fraction
        // (200.6m gives 200). An out-of-range value that still fits in long is reached only when
        // neither option is set; it keeps its low 8 bits in an unchecked context, so 300m gives
        // 44.
        result = (byte)(long)value;
        return true;
    }
    
    protected override bool ToUInt16(decimal value, ConversionOptions options, out ushort result)
    {
        if (value < 0)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = ushort.MinValue; return true; }
        }
        else if (value > ushort.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = ushort.MaxValue; return true; }
        }
        // This uses the same long-first cast as ToByte, so a value above the ushort range wraps in
        // an unchecked context instead of throwing.
        result = (ushort)(long)value;
        return true;
    }

    protected override bool ToUInt32(decimal value, ConversionOptions options, out uint result)
    {
        if (value < 0)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = uint.MinValue; return true; }
        }
        else if (value > uint.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = uint.MaxValue; return true; }
        }
        // This uses the same long-first cast, so a value above the uint range wraps in an
        // unchecked context instead of throwing.
        result = (uint)(long)value;
        return true;
    }

    protected override bool ToUInt64(decimal value, ConversionOptions options, out ulong result)
    {
        if (value < 0)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = ulong.MinValue; return true; }
        }
        else if (value > ulong.MaxValue)
        {
            if (options.Checked) { result = 0; return false; }
            if (options.Saturating) { result = ulong.MaxValue; return true; }
        }
        // The negative branch runs only when neither option is set. It goes through long so the
        // value wraps in an unchecked context (-1m gives ulong.MaxValue) instead of the direct
        // cast throwing. A value above ulong.MaxValue with neither option set still throws.
        result = value >= 0 ? (ulong)value : (ulong)(long)value;
        return true;
    }

    protected override bool ToUInt128(decimal value, ConversionOptions options, out UInt128 result)
    {
        // Decimal's maximum is far below UInt128.MaxValue, so only negative input needs a check.
        if (value < 0)
        {
            if (options.Checked) { result = default; return false; }
            if (options.Saturating) { result = UInt128.MinValue; return true; }
            
            // With neither option set, a negative value goes through ToInt128 and the Int128 is
            // cast to UInt128, which wraps in an unchecked context: -1m becomes UInt128.MaxValue.
            bool success = ToInt128(value, options, out var intVal);
            result = success ? (UInt128)intVal : default;
            return success;
        }
        
        result = (UInt128)value;
        
        return true;
    }

    protected override bool ToHalf(decimal value, ConversionOptions options, out Half result)
    {
        // Half's limits (±65504) are compared as decimals after passing through float, and the
        // value is also converted through float. With neither option set, a value beyond the
        // limits casts to infinity.
        if (value < (decimal)(float)Half.MinValue)
        {
            if (options.Checked) { result = default; return false; }
            if (options.Saturating) { result = Half.MinValue; return true; }
        }
        else if (value > (decimal)(float)Half.MaxValue)
        {
            if (options.Checked) { result = default; return false; }
            if (options.Saturating) { result = Half.MaxValue; return true; }
        }
        result = (Half)(float)value;
        return true;
    }

    protected override bool ToSingle(decimal value, ConversionOptions options, out float result)
    {
        // Every decimal lies inside float's range, so no check is needed. Digits beyond float's
        // precision are rounded away.
        result = (float)value;
        return true;
    }

    protected override bool ToDouble(decimal value, ConversionOptions options, out double result)
    {
        result = (double)value;
        return true;
    }

    protected override bool ToBigInteger(decimal value, ConversionOptions options, out BigInteger result)
    {
        // BigInteger keeps the integer part exactly and truncates the fraction.
        result = new BigInteger(value);
        return true;
    }

    protected override bool ToComplex(decimal value, ConversionOptions options, out Complex result)
    {
        // The imaginary part is zero, and the real part is limited to double precision, so 0.1m
        // becomes the nearest double to 0.1.
        result = new Complex((double)value, 0);
        return true;
    }

    protected override bool ToChar(decimal value, ConversionOptions options, out char result)
    {
        // '\0' is char.MinValue, so negative input saturates to it. With neither option set, the
        // long-first cast below wraps values above 65535 in an unchecked context.
        if (value < 0)
        {
            if (options.Checked) { result = '\0'; return false; }
            if (options.Saturating) { result = '\0'; return true; }
        }
        else if (value > char.MaxValue)
        {
            if (options.Checked) { result = '\0'; return false; }
            if (options.Saturating) { result = char.MaxValue; return true; }
        }
        result = (char)(long)value;
        return true;
    }
    
    protected override bool ToEnum(Type enumType, decimal value, ConversionOptions options, out Enum? result)
    {
        // EnumMetadata supplies the numeric limits and the extreme members. The two range checks
        // are independent ifs, so with neither option set control passes both and continues.
        var attr = EnumMetadata.GetMetadata(enumType);

        if (value < attr.MinNumericValue)
        {
            if (options.Checked) { result = null; return false; }
            if (options.Saturating) { result = attr.MinValue; return true; }
        }

        if (value > attr.MaxNumericValue)
        {
            if (options.Checked) { result = null; return false; }
            if (options.Saturating) { result = attr.MaxValue; return true; }
        }

        // Negative values go through ToInt64 and the rest through ToUInt64, so Enum.ToObject
        // receives a value with the right sign: -2.7m becomes -2 and 9.2m becomes 9. The helper's
        // success flag is returned as this method's result.
        if (value < 0)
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
