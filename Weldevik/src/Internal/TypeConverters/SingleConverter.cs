/*
 * Converts a Single to strings, bytes, and numeric, char and enum targets, returning success as a
 * Boolean and the value through an out parameter. Each narrowing conversion follows one pattern. A
 * value below the target's minimum, or above its maximum, fails when options.Checked is set.
 * Otherwise it becomes the nearest bound when options.Saturating is set, and otherwise it falls
 * through to the plain cast. Checked is tested first, so it wins when both flags are on. ToUInt128
 * and ToEnum pass the same options on to ToInt128, ToInt64 and ToUInt64 rather than repeating
 * those checks.
 */
using System.Numerics;

using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters;

internal class SingleConverter : BaseConverter<Single>
{
    protected override Boolean ToString(Single value, ConversionOptions options, out String result)
    {
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override Boolean ToByteArray(Single value, ConversionOptions options, out Byte[] result)
    {
        // Byte order follows options.Endianness.
        result = BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override Boolean ToBoolean(Single value, ConversionOptions options, out Boolean result)
    {
        // NaN is unequal to zero and so maps to true, while both +0 and -0 compare equal to
        // default and map to false.
        result = value != default;
        return true;
    }

    /// <summary>
    /// NaN fails both range tests because every comparison with NaN is false, so it reaches the
    /// cast unless Checked is set.
    /// </summary>
    protected override Boolean ToSByte(Single value, ConversionOptions options, out SByte result)
    {
        // Range tests compare the unrounded value, so a fraction just past a bound counts as out
        // of range. For example, -128.5f is below -128 and fails under Checked, even though
        // truncation toward zero would give -128. Negative infinity lands in this branch and
        // positive infinity in the next.
        if (value < SByte.MinValue || options.Checked && Single.IsNaN(value))
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = SByte.MinValue;
                return true;
            }
        }
        else if (value > SByte.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = SByte.MaxValue;
                return true;
            }
        }

        // Reached for in-range values, and also for out-of-range values or NaN when neither flag
        // applies. The cast drops any fractional part, so 12.9f becomes 12.
        result = (SByte)value;
        return true;
    }

    protected override Boolean ToInt16(Single value, ConversionOptions options, out Int16 result)
    {
        if (value < Int16.MinValue || options.Checked && Single.IsNaN(value))
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Int16.MinValue;
                return true;
            }
        }
        else if (value > Int16.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Int16.MaxValue;
                return true;
            }
        }

        result = (Int16)value;
        return true;
    }

    /// <summary>
    /// Int32.MaxValue widens to 2147483648f, so the upper check includes that value (>=).
    /// </summary>
    protected override Boolean ToInt32(Single value, ConversionOptions options, out Int32 result)
    {
        // Int32.MinValue, -2^31, is exact as a Single, so the lower test can stay strict.
        if (value < Int32.MinValue || options.Checked && Single.IsNaN(value))
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Int32.MinValue;
                return true;
            }
        }
        else if (value >= Int32.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Int32.MaxValue;
                return true;
            }
        }

        result = (Int32)value;
        return true;
    }

    /// <summary>
    /// The same rounding applies to Int64: Int64.MaxValue widens to 2^63 as a Single, so the upper
    /// check includes that value (>=).
    /// </summary>
    protected override Boolean ToInt64(Single value, ConversionOptions options, out Int64 result)
    {
        if (value < Int64.MinValue || options.Checked && Single.IsNaN(value))
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Int64.MinValue;
                return true;
            }
        }
        else if (value >= Int64.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Int64.MaxValue;
                return true;
            }
        }

        result = (Int64)value;
        return true;
    }

    protected override Boolean ToInt128(Single value, ConversionOptions options, out Int128 result)
    {
        // Int128.MinValue is -2^127 and exact as a Single, so the lower test is strict.
        // Int128.MaxValue, 2^127 - 1, rounds up to 2^127, so the upper test uses >= to send 2^127
        // itself to the overflow branch.
        if (value < (Single)Int128.MinValue || options.Checked && Single.IsNaN(value))
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Int128.MinValue;
                return true;
            }
        }
        else if (value >= (Single)Int128.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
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

    protected override Boolean ToByte(Single value, ConversionOptions options, out Byte result)
    {
        // Negative fractions are out of range here: -0.5f is below 0 and fails under Checked,
        // while -0.0f is not below 0 and casts to 0.
        if (value < Byte.MinValue || options.Checked && Single.IsNaN(value))
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Byte.MinValue;
                return true;
            }
        }
        else if (value > Byte.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Byte.MaxValue;
                return true;
            }
        }

        result = (Byte)value;
        return true;
    }

    protected override Boolean ToUInt16(Single value, ConversionOptions options, out UInt16 result)
    {
        if (value < UInt16.MinValue || options.Checked && Single.IsNaN(value))
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = UInt16.MinValue;
                return true;
            }
        }
        else if (value > UInt16.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = UInt16.MaxValue;
                return true;
            }
        }

        result = (UInt16)value;
        return true;
    }

    /// <summary>
    /// UInt32.MaxValue rounds up to 4294967296f as a Single, so the upper check includes that
    /// value (>=).
    /// </summary>
    protected override Boolean ToUInt32(Single value, ConversionOptions options, out UInt32 result)
    {
        if (value < UInt32.MinValue || options.Checked && Single.IsNaN(value))
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = UInt32.MinValue;
                return true;
            }
        }
        else if (value >= UInt32.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = UInt32.MaxValue;
                return true;
            }
        }

        result = (UInt32)value;
        return true;
    }

    protected override Boolean ToUInt64(Single value, ConversionOptions options, out UInt64 result)
    {
        // UInt64.MaxValue rounds up to 2^64 as a Single, so the upper test uses >= to catch 2^64
        // itself, which no UInt64 can hold.
        if (value < UInt64.MinValue || options.Checked && Single.IsNaN(value))
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = UInt64.MinValue;
                return true;
            }
        }
        else if (value >= UInt64.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = UInt64.MaxValue;
                return true;
            }
        }

        result = (UInt64)value;
        return true;
    }

    protected override Boolean ToUInt128(Single value, ConversionOptions options, out UInt128 result)
    {
        // Any value below zero, and under Checked also NaN and both infinities, takes this branch.
        // No upper test is needed: the largest finite Single, about 3.4028235e38, lies below
        // 2^128, so every finite non-negative value fits.
        if (value < 0 || options.Checked && !Single.IsFinite(value))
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

            // Reached only for negative input with neither flag set. The value goes through
            // ToInt128, and the signed result is reinterpreted as unsigned, so -1.0f becomes -1
            // and then UInt128.MaxValue.
            var success = ToInt128(value, options, out Int128 i128);
            result = success ? (UInt128)i128 : default;
            return success;
        }

        // Without Checked, NaN and positive infinity also reach this cast, since neither is below
        // zero.
        result = (UInt128)value;
        return true;
    }

    protected override Boolean ToHalf(Single value, ConversionOptions options, out Half result)
    {
        // There is no NaN test here, so NaN compares false against both bounds of ±65504 and
        // reaches the cast. Negative and positive infinity fall into the lower and upper branches.
        if (value < (Single)Half.MinValue)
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
        else if (value > (Single)Half.MaxValue)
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

        // Only range is tested, so values inside ±65504 are accepted even when they lose
        // precision; 1.0001f comes back as the nearest Half, 1.
        result = (Half)value;
        return true;
    }

    protected override Boolean ToDouble(Single value, ConversionOptions options, out Double result)
    {
        // Implicit widening: every Single is exactly representable as a Double, so nothing is lost
        // and no check is needed.
        result = value;
        return true;
    }

    /// <summary>
    /// Decimal.MaxValue cast to Single rounds up to 2^96 (about 7.9e28), so both checks include
    /// that value (<=, >=).
    /// </summary>
    protected override Boolean ToDecimal(Single value, ConversionOptions options, out Decimal result)
    {
        if (value <= (Single)Decimal.MinValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Decimal.MinValue;
                return true;
            }
        }
        else if (value >= (Single)Decimal.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Decimal.MaxValue;
                return true;
            }
        }

        result = (Decimal)value;
        return true;
    }

    protected override Boolean ToBigInteger(Single value, ConversionOptions options, out BigInteger result)
    {
        // The fractional part is truncated, so 2.9f becomes 2; no range or flag check is made.
        result = new BigInteger(value);
        return true;
    }

    protected override Boolean ToComplex(Single value, ConversionOptions options, out Complex result)
    {
        // Implicit conversion to a Complex whose real part is the widened value and whose
        // imaginary part is zero.
        result = value;
        return true;
    }

    protected override Boolean ToChar(Single value, ConversionOptions options, out Char result)
    {
        // Char bounds compare as 0 and 65535, so this follows the UInt16 rules: 65535.5f is above
        // the maximum and fails under Checked.
        if (value < Char.MinValue || options.Checked && Single.IsNaN(value))
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Char.MinValue;
                return true;
            }
        }
        else if (value > Char.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = Char.MaxValue;
                return true;
            }
        }

        // Truncates through a 16-bit unsigned value and reinterprets it as a UTF-16 code unit, so
        // 65.9f becomes 65, which is 'A'.
        result = (Char)(UInt16)value;
        return true;
    }

    protected override Boolean ToEnum(Type enumType, Single value, ConversionOptions options, out Enum result)
    {
        // The metadata supplies the numeric bounds tested below and the values returned when
        // saturating.
        var metadata = EnumMetadata.GetMetadata(enumType);

        if (value < (Single)metadata.MinNumericValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = metadata.MinValue;
                return true;
            }
        }

        if (value > (Single)metadata.MaxNumericValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }

            if (options.Saturating)
            {
                result = metadata.MaxValue;
                return true;
            }
        }

        // In-range values are routed by sign. Negatives go through ToInt64, and the rest,
        // including NaN, go through ToUInt64, with the same options so those methods apply their
        // own checks. Enum.ToObject runs even when that conversion failed, building the enum from
        // the default 0. Example: -3.7f in an enum spanning -5 to 5 passes both tests, goes
        // through ToInt64 to -3, and yields the enum value -3.
        if (value < 0)
        {
            var success1 = ToInt64(value, options, out Int64 value1);
            result = (Enum)Enum.ToObject(enumType, value1);
            return success1;
        }

        var success2 = ToUInt64(value, options, out UInt64 value2);
        result = (Enum)Enum.ToObject(enumType, value2);
        return success2;
    }
}
