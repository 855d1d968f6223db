/*
 * Converts an 8-bit signed integer to text, bytes, bool, the wider numeric types, char and enums,
 * each method reporting success through its bool return. Every signed and floating target holds
 * any sbyte, so those methods assign without a test. The unsigned targets and char test only the
 * sign. A negative value fails under Checked, becomes zero under Saturating, and otherwise passes
 * through a cast that keeps its two's-complement bits. Enums are tested against both bounds from
 * EnumMetadata.
 */
using Weldevik.Conversion;
using System;

namespace Weldevik.Internal.TypeConverters
{
    internal class SByteConverter : BaseConverter<sbyte>
    {

        protected override bool ToString(sbyte value, ConversionOptions options,
            out string result)
        {
            // The caller's format and provider drive the output. For example, -5 with format "X"
            // gives "FB", the two's-complement hex.
            result = value.ToString(options.Format, options.FormatProvider);
            return true;
        }

        protected override bool ToByteArray(sbyte value,
                   ConversionOptions options, out byte[] result)
        {
            // A single byte needs no byte order, so Endianness is ignored. The cast keeps the bit
            // pattern, so -1 is stored as 255.
            result = new byte[] { (byte)value };
            return true;
        }

        protected override bool ToBoolean(sbyte value,
            ConversionOptions options, out bool result)
        {
            // Zero maps to false and every other value, -128 included, maps to true.
            result = (value != 0);
            return true;
        }

        protected override bool ToInt16(sbyte value,
            ConversionOptions options, out short result)
        {
            // Every sbyte fits in short, int, long and Int128, so these targets always succeed.
            result = value;
            return true;
        }

        protected override bool ToInt32(sbyte value,
            ConversionOptions options, out int result)
        {
            result = value;
            return true;
        }

        protected override bool ToInt64(sbyte value,
            ConversionOptions options, out long result)
        {
            result = value;
            return true;
        }

        protected override bool ToInt128(sbyte value,
            ConversionOptions options, out Int128 result)
        {
            result = (Int128)value;
            return true;
        }

        protected override bool ToByte(sbyte value,
            ConversionOptions options, out byte result)
        {
            // Only the lower bound is tested, because sbyte's maximum of 127 fits in a byte.
            const int minValue = byte.MinValue;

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

            // With neither flag set, a negative value keeps its bits, so -1 becomes 255 and -128
            // becomes 128.
            result = (byte)value;
            return true;
        }

        protected override bool ToUInt16(sbyte value,
            ConversionOptions options, out ushort result)
        {
            // ushort holds 0..127 unchanged, so only the sign is tested.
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

            // With neither flag, -1 sign-extends to 65535.
            result = (ushort)value;
            return true;
        }

        protected override bool ToUInt32(sbyte value,
            ConversionOptions options, out uint result)
        {
            // Held as long so the signed sbyte is compared against a signed bound.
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

            // With neither flag, -1 becomes 4294967295.
            result = (uint)value;
            return true;
        }

        protected override bool ToUInt64(sbyte value,
            ConversionOptions options, out ulong result)
        {
            // Zero is cast to int so the comparison stays signed.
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

            // With neither flag, -1 sign-extends to 18446744073709551615.
            result = (ulong)value;
            return true;
        }

        protected override bool ToUInt128(sbyte value,
            ConversionOptions options, out UInt128 result)
        {
            // UInt128 holds every non-negative sbyte, so only the sign is tested.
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

        protected override bool ToHalf(sbyte value,
            ConversionOptions options, out Half result)
        {
            // Half holds every integer from -128 to 127 exactly, so this conversion neither fails
            // nor rounds.
            result = (Half)value;
            return true;
        }

        protected override bool ToSingle(sbyte value,
            ConversionOptions options, out float result)
        {
            // float, double and decimal also hold every sbyte exactly.
            result = (float)value;
            return true;
        }

        protected override bool ToDouble(sbyte value,
            ConversionOptions options, out double result)
        {
            result = (double)value;
            return true;
        }

        protected override bool ToDecimal(sbyte value,
            ConversionOptions options, out decimal result)
        {
            result = (decimal)value;
            return true;
        }

        protected override bool ToBigInteger(sbyte value,
            ConversionOptions options, out System.Numerics.BigInteger result)
        {
            result = (System.Numerics.BigInteger)value;
            return true;
        }

        protected override bool ToComplex(sbyte value,
            ConversionOptions options, out System.Numerics.Complex result)
        {
            // The sbyte becomes the real part, and the imaginary part is zero.
            result = (System.Numerics.Complex)value;
            return true;
        }

        protected override bool ToChar(sbyte value, ConversionOptions options,
              out char result)
        {
            // Only the sign is tested, because char spans 0..65535.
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

            result = (char)value;
            return true;
        }

        protected override bool ToEnum(Type enumType, sbyte value, ConversionOptions options,
            out Enum result)
        {
            // EnumMetadata supplies enumType's numeric bounds and the members at those bounds.
            EnumMetadata metadata = EnumMetadata.GetMetadata(enumType);
            // decimal holds every integer of any enum underlying type exactly, so the bound
            // comparisons cannot round.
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
                    // Saturating yields the member at the lower bound, not a clamped number.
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
                    // Saturating yields the member at the upper bound.
                    result = metadata.MaxValue;
                    return true;
                }
            }
            // Enum.ToObject boxes the raw sbyte as enumType. It is reached for in-range values,
            // and for out-of-range values when neither flag is set.
            result = (Enum)Enum.ToObject(enumType, value);
            return true;
        }
    }
}
