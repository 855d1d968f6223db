/*
 * Converts a 64-bit signed integer to text, bytes, bool, the other numeric types, char and enums.
 * Each method reports success through its bool return. Int128, BigInteger, Complex, decimal and
 * the floating types take the value directly. All narrower integer targets, char, enums and Half
 * go through a bounds test. Out of range, Checked returns false with a zero or default result,
 * Saturating returns the crossed bound, and with neither flag a plain cast keeps the low-order
 * bits. Checked is consulted first, so it overrides Saturating.
 */
using System;
using System.Text;
using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters
{
    internal class Int64Converter : BaseConverter<long>
    {

        protected override bool ToString(long value, ConversionOptions options,
            out string result)
        {
            // The caller's Format and FormatProvider are passed to the standard Int64 formatting.
            // For example, 1234567 with "N0" and an invariant provider gives "1,234,567".
            result = value.ToString(options.Format, options.FormatProvider);
            return true;
        }

        protected override bool ToByteArray(long value,
                   ConversionOptions options, out byte[] result)
        {
            // BinaryConverter produces the bytes in the order requested by options.Endianness.
            result = BinaryConverter.GetBytes(value, options.Endianness);
            return true;
        }

        protected override bool ToBoolean(long value, ConversionOptions options,
            out bool result)
        {
            // Zero gives false and every other value gives true, so -1 and long.MaxValue both map
            // to true.
            result = (value != 0);
            return true;
        }

        protected override bool ToSByte(long value, ConversionOptions options,
            out sbyte result)
        {
            const int minValue = sbyte.MinValue;
            const int maxValue = sbyte.MaxValue;

            // The valid range is -128..127. The int bounds widen to long for the comparison.
            if (value < minValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = minValue;
                    return true;
                }
            }
            // This is a separate if, so a low value with neither flag set also gets here; the test
            // fails and control falls to the cast.
            if (value > maxValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = maxValue;
                    return true;
                }
            }

            // With neither flag, only the low byte is kept, so 384 becomes -128.
            result = (sbyte)value;
            return true;
        }

        protected override bool ToInt16(long value, ConversionOptions options,
            out short result)
        {
            const int minValue = short.MinValue;
            const int maxValue = short.MaxValue;

            // The valid range is -32768..32767. For example, 100000 becomes 32767 under Saturating
            // and -31072 with neither flag.
            if (value < minValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = minValue;
                    return true;
                }
            }
            if (value > maxValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = maxValue;
                    return true;
                }
            }

            result = (short)value;
            return true;
        }

        protected override bool ToInt32(long value, ConversionOptions options,
            out int result)
        {
            // The bounds are held as long so values beyond int's range compare correctly.
            const long minValue = int.MinValue;
            const long maxValue = int.MaxValue;

            if (value < minValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    // Saturation uses int.MinValue directly, because the long constant would need
                    // a cast.
                    result = int.MinValue;
                    return true;
                }
            }
            if (value > maxValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = int.MaxValue;
                    return true;
                }
            }

            // With neither flag, the upper 32 bits are dropped, so 4294967296 becomes 0.
            result = (int)value;
            return true;
        }

        protected override bool ToInt128(long value,
            ConversionOptions options, out Int128 result)
        {
            // Int128 holds every long, so this target never fails.
            result = (Int128)value;
            return true;
        }

        protected override bool ToByte(long value, ConversionOptions options,
            out byte result)
        {
            const long minValue = byte.MinValue;
            const long maxValue = byte.MaxValue;

            // The valid range is 0..255. For example, -1 fails under Checked, becomes 0 under
            // Saturating, and 255 with neither flag.
            if (value < minValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = (byte)minValue;
                    return true;
                }
            }
            if (value > maxValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = (byte)maxValue;
                    return true;
                }
            }

            result = (byte)value;
            return true;
        }

        protected override bool ToUInt16(long value, ConversionOptions options,
            out UInt16 result)
        {
            const long minValue = ushort.MinValue;
            const long maxValue = ushort.MaxValue;

            // The valid range is 0..65535. For example, 65536 saturates to 65535 and wraps to 0
            // with neither flag.
            if (value < minValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = ushort.MinValue;
                    return true;
                }
            }
            if (value > maxValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = ushort.MaxValue;
                    return true;
                }
            }

            result = (ushort)value;
            return true;
        }

        protected override bool ToUInt32(long value, ConversionOptions options,
            out UInt32 result)
        {
            const long minValue = uint.MinValue;
            const long maxValue = uint.MaxValue;

            // The valid range is 0..4294967295. Both bounds are tested because a long can exceed
            // uint on either side.
            if (value < minValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = uint.MinValue;
                    return true;
                }
            }
            if (value > maxValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = uint.MaxValue;
                    return true;
                }
            }

            // With neither flag, only the low 32 bits remain, so -1 becomes 4294967295.
            result = (uint)value;
            return true;
        }

        protected override bool ToUInt64(long value, ConversionOptions options,
            out UInt64 result)
        {
            // Only negatives can fail, because long's maximum fits in ulong.
            const long minValue = (long)ulong.MinValue;

            if (value < minValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = ulong.MinValue;
                    return true;
                }
            }

            // With neither flag, a negative value keeps its bits, so -1 becomes
            // 18446744073709551615.
            result = (ulong)value;
            return true;
        }

        protected override bool ToUInt128(long value, ConversionOptions options,
            out UInt128 result)
        {
            const long minValue = 0;

            // UInt128 holds every non-negative long, so only the sign is tested.
            if (value < minValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = UInt128.MinValue;
                    return true;
                }
            }

            result = (UInt128)value;
            return true;
        }

        protected override bool ToHalf(long value,
            ConversionOptions options, out System.Half result)
        {
            // Half's finite bounds are ±65504. Casting them to int gives exact integers, which
            // widen to long for the comparison.
            if (value < (int)Half.MinValue)
            {
                if (options.Checked)
                {
                    result = default;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = Half.MinValue;
                    return true;
                }
            }
            // For example, 100000 fails under Checked and becomes 65504 under Saturating.
            if (value > (int)Half.MaxValue)
            {
                if (options.Checked)
                {
                    result = default;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = Half.MaxValue;
                    return true;
                }
            }

            // With neither flag, values past the finite range become infinity. Smaller values
            // above 2048 in magnitude round to a representable Half.
            result = (Half)value;
            return true;
        }

        protected override bool ToSingle(long value,
            ConversionOptions options, out float result)
        {
            // This implicit conversion can round: float has 24 significant bits, so 16777217
            // becomes 16777216.
            result = value;
            return true;
        }

        protected override bool ToDouble(long value,
            ConversionOptions options, out double result)
        {
            // double has 53 significant bits, so values above 2^53 can round, for example
            // 9007199254740993 to 9007199254740992.
            result = value;
            return true;
        }

        protected override bool ToDecimal(long value,
            ConversionOptions options, out decimal result)
        {
            // decimal holds every long exactly.
            result = value;
            return true;
        }

        protected override bool ToBigInteger(long value,
            ConversionOptions options, out System.Numerics.BigInteger result)
        {
            result = (System.Numerics.BigInteger)value;
            return true;
        }

        protected override bool ToComplex(long value,
            ConversionOptions options, out System.Numerics.Complex result)
        {
            // The long becomes the real part of a Complex, with a zero imaginary part; large
            // magnitudes round as in the double conversion.
            result = (System.Numerics.Complex)value;
            return true;
        }

        protected override bool ToChar(long value, ConversionOptions options,
            out char result)
        {
            const long minValue = char.MinValue;
            const long maxValue = char.MaxValue;

            // The valid range is 0..65535, the values of one UTF-16 code unit.
            if (value < minValue)
            {
                if (options.Checked)
                {
                    result = default;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = (char)minValue;
                    return true;
                }
            }
            if (value > maxValue)
            {
                if (options.Checked)
                {
                    result = default;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = (char)maxValue;
                    return true;
                }
            }

            // In-range values map to the code unit with the same number, so 48 gives '0'.
            result = (char)value;
            return true;
        }

        protected override bool ToEnum(Type enumType, long value, ConversionOptions options,
            out Enum result)
        {
            // EnumMetadata provides enumType's numeric range and the members at its two ends.
            EnumMetadata metadata = EnumMetadata.GetMetadata(enumType);
            // decimal holds every long and ulong exactly, so the range test stays exact even for
            // enums based on ulong.
            decimal numericValue = value;

            if (numericValue < metadata.MinNumericValue)
            {
                if (options.Checked)
                {
                    result = null;
                    return false;
                }
                else if (options.Saturating)
                {
                    // Saturation picks the member with the lowest value, not a clamped number.
                    result = metadata.MinValue;
                    return true;
                }
            }
            if (numericValue > metadata.MaxNumericValue)
            {
                if (options.Checked)
                {
                    result = null;
                    return false;
                }
                else if (options.Saturating)
                {
                    // Saturation picks the member with the highest value.
                    result = metadata.MaxValue;
                    return true;
                }
            }
            // Enum.ToObject creates the boxed enum from the raw long. It runs when the value is in
            // range or neither flag is set.
            result = (Enum)Enum.ToObject(enumType, value);
            return true;
        }
    }
}
