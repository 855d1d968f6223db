/*
 * Converts a 16-bit signed integer to text, bytes, bool, the other numeric types, char and enums.
 * Each method returns false to report failure. Targets that hold every short (int, long, Int128,
 * the floating types, decimal, BigInteger, Complex) take the value with no test. Narrower or
 * unsigned targets test the value against the target's bounds. Out of range, Checked returns false
 * with a zero result, Saturating clamps to the bound that was crossed, and with neither flag the
 * value goes through a plain cast. Checked is tested before Saturating, so it wins when both are
 * set.
 */
using System;
using System.Text;
using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters
{
    internal class Int16Converter : BaseConverter<short>
    {

        protected override bool ToString(short value, ConversionOptions options,
            out string result)
        {
            // Format and FormatProvider go straight to the standard numeric formatting. A null
            // format gives the general form, so -42 becomes "-42", while "X" would give the
            // two's-complement hex "FFD6".
            result = value.ToString(options.Format, options.FormatProvider);
            return true;
        }

        protected override bool ToByteArray(short value,
                   ConversionOptions options, out byte[] result)
        {
            // The caller's Endianness decides the order of the two bytes; building them is left to
            // BinaryConverter.
            result = BinaryConverter.GetBytes(value, options.Endianness);
            return true;
        }

        protected override bool ToBoolean(short value,
            ConversionOptions options, out bool result)
        {
            // Only zero maps to false. Every other value, negatives included, maps to true.
            result = (value != 0);
            return true;
        }

        protected override bool ToSByte(short value,
            ConversionOptions options, out sbyte result)
        {
            // The bounds are held as int so the short can be compared without casts; the valid
            // range is -128..127.
            const int minValue = sbyte.MinValue;
            const int maxValue = sbyte.MaxValue;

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
            // This is a separate if, not an else. A value below the minimum with neither flag set
            // still reaches this test, which then fails, because it cannot also be above the
            // maximum.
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

            // Reached for in-range values, or out-of-range ones when neither flag is set. In the
            // default unchecked context the cast keeps the low byte, so 200 becomes -56.
            result = (sbyte)value;
            return true;
        }

        protected override bool ToInt32(short value,
            ConversionOptions options, out int result)
        {
            // Every short fits in int, so no bound test is needed; the long and Int128 targets
            // below work the same way.
            result = value;
            return true;
        }

        protected override bool ToInt64(short value,
            ConversionOptions options, out long result)
        {
            result = value;
            return true;
        }

        protected override bool ToInt128(short value,
            ConversionOptions options, out Int128 result)
        {
            result = (Int128)value;
            return true;
        }

        protected override bool ToByte(short value,
            ConversionOptions options, out byte result)
        {
            const int minValue = byte.MinValue;
            const int maxValue = byte.MaxValue;

            // The valid range is 0..255. For example, 300 fails under Checked, becomes 255 under
            // Saturating, and keeps its low byte as 44 with neither flag.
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
            else if (value > maxValue)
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

        protected override bool ToUInt16(short value,
            ConversionOptions options, out ushort result)
        {
            // Only the lower bound needs testing, because short's maximum of 32767 is already
            // inside ushort's range.
            const int minValue = ushort.MinValue;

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

            // With neither flag, a negative value keeps its bit pattern, so -1 becomes 65535.
            result = (ushort)value;
            return true;
        }

        protected override bool ToUInt32(short value,
            ConversionOptions options, out uint result)
        {
            // Declared as long, so the comparison with the short is done in a type that holds both
            // ranges. Only negative values can fail.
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

            // With neither flag, a negative value sign-extends, so -1 becomes 4294967295.
            result = (uint)value;
            return true;
        }

        protected override bool ToUInt64(short value,
            ConversionOptions options, out ulong result)
        {
            // ulong's minimum of 0 is cast to int so the comparison stays in signed arithmetic.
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

            result = (ulong)value;
            return true;
        }

        protected override bool ToUInt128(short value,
            ConversionOptions options, out UInt128 result)
        {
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

            // Negative values that reach this cast, because neither flag was set, wrap to a very
            // large unsigned number.
            result = (UInt128)value;
            return true;
        }

        protected override bool ToHalf(short value,
            ConversionOptions options, out System.Half result)
        {
            // Every short lies inside Half's finite range of ±65504, so no bound test is needed.
            // Half holds integers exactly only up to 2048 in magnitude, so 2049 rounds to 2048.
            result = (Half)value;
            return true;
        }

        protected override bool ToSingle(short value,
            ConversionOptions options, out float result)
        {
            // float and double hold every short exactly, as do decimal and BigInteger below.
            result = (float)value;
            return true;
        }

        protected override bool ToDouble(short value,
            ConversionOptions options, out double result)
        {
            result = (double)value;
            return true;
        }

        protected override bool ToDecimal(short value,
            ConversionOptions options, out decimal result)
        {
            result = (decimal)value;
            return true;
        }

        protected override bool ToBigInteger(short value,
            ConversionOptions options, out System.Numerics.BigInteger result)
        {
            result = (System.Numerics.BigInteger)value;
            return true;
        }

        protected override bool ToComplex(short value,
            ConversionOptions options, out System.Numerics.Complex result)
        {
            // The value becomes the real part, and the imaginary part is zero.
            result = (System.Numerics.Complex)value;
            return true;
        }

        protected override bool ToChar(short value, ConversionOptions options,
              out char result)
        {
            // Only the lower bound needs testing: char spans 0..65535, which covers every
            // non-negative short.
            const int minValue = char.MinValue;

            if (value < minValue)
            {
                if (options.Checked)
                {
                    result = '\0';
                    return false;
                }
                else if (options.Saturating)
                {
                    result = (char)minValue;
                    return true;
                }
            }

            // A non-negative value becomes the UTF-16 code unit with the same number, so 65 gives
            // 'A'.
            result = (char)value;
            return true;
        }

        protected override bool ToEnum(Type enumType, short value, ConversionOptions options,
            out Enum result)
        {
            // The enum's numeric bounds come from EnumMetadata, and so do the members returned
            // when saturating.
            EnumMetadata metadata = EnumMetadata.GetMetadata(enumType);
            // The value is widened to decimal, which holds every 64-bit signed and unsigned
            // integer exactly. The comparison is therefore exact whatever the enum's underlying
            // type.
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
                    // Saturation returns the member at the metadata's lower bound, not a cast
                    // number.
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
                    result = metadata.MaxValue;
                    return true;
                }
            }
            // Enum.ToObject builds a boxed value of enumType from the raw number. It runs for
            // in-range values, and for out-of-range values when neither flag is set.
            result = (Enum)Enum.ToObject(enumType, value);
            return true;
        }
    }
}
