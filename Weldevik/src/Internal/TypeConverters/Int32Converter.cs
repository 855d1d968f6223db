/*
 * Converts a 32-bit signed integer to text, bytes, bool, the other numeric types, char and enums.
 * Each method returns a bool for success. Widening targets (long, Int128, float, double, decimal,
 * BigInteger, Complex) assign directly. Narrower and unsigned targets share one pattern: out of
 * range, Checked gives false with a default result, Saturating returns the nearest bound, and
 * neither flag lets a plain cast wrap the value. Half gets the same treatment, because an int can
 * exceed Half's finite range.
 */
using System;
using System.Text;
using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters
{
    internal class Int32Converter : BaseConverter<int>
    {

        protected override bool ToString(int value, ConversionOptions options,
            out string result)
        {
            // Formatting uses the caller's format string and provider. For example, 1234 with "N0"
            // under an invariant provider becomes "1,234".
            result = value.ToString(options.Format, options.FormatProvider);
            return true;
        }

        protected override bool ToByteArray(int value,
                   ConversionOptions options, out byte[] result)
        {
            // Building the four bytes is left to BinaryConverter, in the byte order given by
            // options.Endianness.
            result = BinaryConverter.GetBytes(value, options.Endianness);
            return true;
        }

        protected override bool ToBoolean(int value,
            ConversionOptions options, out bool result)
        {
            // Any non-zero value gives true; only 0 gives false.
            result = (value != 0);
            return true;
        }

        protected override bool ToSByte(int value,
            ConversionOptions options, out sbyte result)
        {
            const int minValue = sbyte.MinValue;
            const int maxValue = sbyte.MaxValue;

            // The valid range is -128..127. For example, -300 fails under Checked, gives -128
            // under Saturating, and wraps to -44 with neither flag.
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
            // This is not an else-if, so a low value with neither flag set also passes through
            // here; the test then fails and control reaches the cast.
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

            result = (sbyte)value;
            return true;
        }

        protected override bool ToInt16(int value,
            ConversionOptions options, out short result)
        {
            const int minValue = short.MinValue;
            const int maxValue = short.MaxValue;

            // The valid range is -32768..32767. For example, 40000 fails under Checked, gives
            // 32767 under Saturating, and wraps to -25536 with neither flag.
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

        protected override bool ToInt64(int value,
            ConversionOptions options, out long result)
        {
            // Every int fits in long and Int128, so these targets never fail.
            result = value;
            return true;
        }

        protected override bool ToInt128(int value,
            ConversionOptions options, out Int128 result)
        {
            result = (Int128)value;
            return true;
        }

        protected override bool ToByte(int value,
            ConversionOptions options, out byte result)
        {
            const int minValue = byte.MinValue;
            const int maxValue = byte.MaxValue;

            // The valid range is 0..255. For example, 256 gives 255 under Saturating and wraps to
            // 0 with neither flag.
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

            result = (byte)value;
            return true;
        }

        protected override bool ToUInt16(int value,
            ConversionOptions options, out ushort result)
        {
            const int minValue = ushort.MinValue;
            const int maxValue = ushort.MaxValue;

            // The valid range is 0..65535. For example, 70000 gives 65535 under Saturating and
            // wraps to 4464 with neither flag.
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

            result = (ushort)value;
            return true;
        }

        protected override bool ToUInt32(int value,
            ConversionOptions options, out uint result)
        {
            // Only negatives can fail, because int's maximum of 2147483647 fits in uint. The bound
            // is held as long so the comparison does not mix signed and unsigned types.
            const long minValue = uint.MinValue;

            if (value < minValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = (uint)minValue;
                    return true;
                }
            }

            // With neither flag, -1 keeps its bits and becomes 4294967295.
            result = (uint)value;
            return true;
        }

        protected override bool ToUInt64(int value,
            ConversionOptions options, out ulong result)
        {
            // Zero is cast to int so the test stays a signed comparison; only negative ints are
            // out of range.
            const int minValue = (int)ulong.MinValue;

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

            // With neither flag, a negative value sign-extends, so -1 becomes
            // 18446744073709551615.
            result = (ulong)value;
            return true;
        }

        protected override bool ToUInt128(int value,
            ConversionOptions options, out UInt128 result)
        {
            // UInt128 holds every non-negative int, so only the sign is tested.
            const int minValue = 0;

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

            result = (UInt128)value;
            return true;
        }

        protected override bool ToHalf(int value,
            ConversionOptions options, out System.Half result)
        {
            // Half's finite range is ±65504, and casting the bounds to int gives exactly those
            // integers to compare against.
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
            // For example, 70000 fails under Checked and gives Half.MaxValue (65504) under
            // Saturating.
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

            // With neither flag, a value past ±65504 casts to an infinity. In-range values above
            // 2048 in magnitude round, so 2051 becomes 2052.
            result = (Half)value;
            return true;
        }

        protected override bool ToSingle(int value,
            ConversionOptions options, out float result)
        {
            // float has 24 significant bits, so larger ints round; for example, 16777217 becomes
            // 16777216.
            result = (float)value;
            return true;
        }

        protected override bool ToDouble(int value,
            ConversionOptions options, out double result)
        {
            // double holds every int exactly.
            result = (double)value;
            return true;
        }

        protected override bool ToDecimal(int value,
            ConversionOptions options, out decimal result)
        {
            result = (decimal)value;
            return true;
        }

        protected override bool ToBigInteger(int value,
            ConversionOptions options, out System.Numerics.BigInteger result)
        {
            result = (System.Numerics.BigInteger)value;
            return true;
        }

        protected override bool ToComplex(int value,
            ConversionOptions options, out System.Numerics.Complex result)
        {
            // The int becomes the real part, and the imaginary part is zero.
            result = (System.Numerics.Complex)value;
            return true;
        }

        protected override bool ToChar(int value, ConversionOptions options,
            out char result)
        {
            const int minValue = char.MinValue;
            const int maxValue = char.MaxValue;

            // The valid range is 0..65535, the span of one UTF-16 code unit.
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

            // In-range values map to the code unit with the same number, so 97 gives 'a'.
            result = (char)value;
            return true;
        }

        protected override bool ToEnum(Type enumType, int value,
            ConversionOptions options, out Enum result)
        {
            // EnumMetadata gives the lowest and highest numeric values of enumType, and the
            // members that hold them.
            EnumMetadata metadata = EnumMetadata.GetMetadata(enumType);
            // decimal holds every 64-bit signed and unsigned integer exactly, so comparing against
            // the bounds of an enum of any underlying type is exact.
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
                    // Saturating returns the member at the lower bound, not the clamped number.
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
                    // The member at the upper bound is returned likewise.
                    result = metadata.MaxValue;
                    return true;
                }
            }
            // Enum.ToObject boxes the number as enumType. It is reached when the value is in range
            // or when neither flag is set.
            result = (Enum)Enum.ToObject(enumType, value);
            return true;
        }
    }
}
