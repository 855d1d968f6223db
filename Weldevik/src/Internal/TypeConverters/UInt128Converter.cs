/*
 * Converts an unsigned 128-bit value to the library's other types. Each override puts the value in
 * its out parameter and reports success in its Boolean return. The bounded targets share one
 * pattern. When the value is past the target's limit, Checked returns false with a default result.
 * Otherwise Saturating returns the target's limit. With neither option set, the plain cast runs.
 * Checked is tested before Saturating, so it wins when both are set. Enum targets also take a
 * lower bound from the enum's metadata.
 */
using System.Numerics;

using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters;

/// <summary>
/// Converts a UInt128. Only upper bounds are checked for most targets because the value can never
/// be negative.
/// </summary>
internal class UInt128Converter : BaseConverter<UInt128>
{
    protected override Boolean ToString(UInt128 value, ConversionOptions options, out String result)
    {
        // The format string and provider are taken straight from the options; a null format gives
        // the general numeric format.
        result = value.ToString(options.Format, options.FormatProvider);
        return true;
    }

    protected override Boolean ToByteArray(UInt128 value, ConversionOptions options, out Byte[] result)
    {
        // The byte order follows options.Endianness, and BinaryConverter decides the layout.
        result = BinaryConverter.GetBytes(value, options.Endianness);
        return true;
    }

    protected override Boolean ToBoolean(UInt128 value, ConversionOptions options, out Boolean result)
    {
        // Only zero gives false; any other value, however large, gives true.
        result = value != default;
        return true;
    }

    protected override Boolean ToSByte(UInt128 value, ConversionOptions options, out SByte result)
    {
        // SByte.MaxValue is widened to UInt128 so the comparison runs at full width and none of
        // the value's bits are dropped before the test.
        if (value > (UInt128)SByte.MaxValue)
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

        // With neither option set, the cast keeps the low bits, so 200 gives -56.
        result = (SByte)value;
        return true;
    }

    protected override Boolean ToInt16(UInt128 value, ConversionOptions options, out Int16 result)
    {
        if (value > (UInt128)Int16.MaxValue)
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

    protected override Boolean ToInt32(UInt128 value, ConversionOptions options, out Int32 result)
    {
        if (value > (UInt128)Int32.MaxValue)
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

        // With neither option set, the narrowing cast keeps the low 32 bits, so 2^32 + 5 gives 5.
        result = (Int32)value;
        return true;
    }

    protected override Boolean ToInt64(UInt128 value, ConversionOptions options, out Int64 result)
    {
        if (value > (UInt128)Int64.MaxValue)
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

    protected override Boolean ToInt128(UInt128 value, ConversionOptions options, out Int128 result)
    {
        // Int128.MaxValue is 2^127 − 1, so only values with the top bit set exceed it.
        if (value > (UInt128)Int128.MaxValue)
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

        // With neither option set, the bits are reinterpreted, so UInt128.MaxValue gives -1 and
        // 2^127 gives Int128.MinValue.
        result = (Int128)value;
        return true;
    }

    protected override Boolean ToByte(UInt128 value, ConversionOptions options, out Byte result)
    {
        // Unsigned limits widen implicitly to UInt128, while the signed limits above need an
        // explicit cast.
        if (value > Byte.MaxValue)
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

    protected override Boolean ToUInt16(UInt128 value, ConversionOptions options, out UInt16 result)
    {
        if (value > UInt16.MaxValue)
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

    protected override Boolean ToUInt32(UInt128 value, ConversionOptions options, out UInt32 result)
    {
        if (value > UInt32.MaxValue)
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

    protected override Boolean ToUInt64(UInt128 value, ConversionOptions options, out UInt64 result)
    {
        if (value > UInt64.MaxValue)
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

        // With neither option set, the cast keeps the low 64 bits, so UInt64.MaxValue + 1 gives 0.
        result = (UInt64)value;
        return true;
    }

    protected override Boolean ToHalf(UInt128 value, ConversionOptions options, out Half result)
    {
        // Half.MaxValue casts to 65504, so any larger value fails or saturates rather than
        // becoming infinity.
        if (value > (UInt128)Half.MaxValue)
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

        result = (Half)value;
        return true;
    }

    protected override Boolean ToSingle(UInt128 value, ConversionOptions options, out Single result)
    {
        // The cast limit is taken from Single.MaxValue, which is above UInt128.MaxValue, so this
        // check can never trigger and the cast never overflows.
        if (value > (UInt128)Single.MaxValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }


            if (options.Saturating)
            {
                result = Single.MaxValue;
                return true;
            }
        }

        result = (Single)value;
        return true;
    }

    protected override Boolean ToDouble(UInt128 value, ConversionOptions options, out Double result)
    {
        // Every UInt128 is within Double's range, but values above 2^53 may lose precision.
        result = (Double)value;
        return true;
    }

    protected override Boolean ToDecimal(UInt128 value, ConversionOptions options, out Decimal result)
    {
        // Decimal.MaxValue is about 7.9e28, so larger values fail or saturate.
        if (value > (UInt128)Decimal.MaxValue)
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

    protected override Boolean ToBigInteger(UInt128 value, ConversionOptions options, out BigInteger result)
    {
        // The conversion to BigInteger is implicit and exact for every UInt128, so no range check
        // is needed.
        result = value;
        return true;
    }

    protected override Boolean ToComplex(UInt128 value, ConversionOptions options, out Complex result)
    {
        // The value goes through Double, so it loses the same precision above 2^53, and the
        // imaginary part is zero.
        result = (Double)value;
        return true;
    }

    protected override Boolean ToChar(UInt128 value, ConversionOptions options, out Char result)
    {
        // Char.MaxValue is 65535, so anything above the 16-bit range is out of range.
        if (value > Char.MaxValue)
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

        // With neither option set, the cast keeps the low 16 bits, so 65601 gives 65, which is
        // 'A'.
        result = (Char)value;
        return true;
    }

    protected override Boolean ToEnum(Type enumType, UInt128 value, ConversionOptions options, out Enum result)
    {
        // The metadata supplies the numeric bounds used in the tests and the enum values returned
        // when saturating.
        var metadata = EnumMetadata.GetMetadata(enumType);

        // The minimum is cast to UInt128 only when it is positive; no unsigned value lies below a
        // minimum of zero or less, and casting a negative decimal to UInt128 would throw.
        if (metadata.MinNumericValue > 0 && value < (UInt128)metadata.MinNumericValue)
        {
            if (options.Checked)
            {
                result = default;
                return false;
            }


            if (options.Saturating)
            {
                // Saturating below the range returns the enum value that the metadata records for
                // the minimum.
                result = metadata.MinValue;
                return true;
            }
        }

        // A negative maximum means every unsigned value lies above it. The short-circuit also
        // keeps that negative maximum from reaching the UInt128 cast.
        if (metadata.MaxNumericValue < 0 || value > (UInt128)metadata.MaxNumericValue)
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

        // The cast keeps only the low 64 bits, which is why it depends on the bounds checks above
        // when neither option is set.
        result = (Enum)Enum.ToObject(enumType, (UInt64)value);
        return true;
    }
}
