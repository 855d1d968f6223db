/*
 * Converts a char, taken as its UTF-16 code unit number from 0 to 65535, to numeric, boolean,
 * string, byte-array and enum targets via BaseConverter<Char>. Targets wide enough for 65535 take
 * a plain assignment and always succeed. SByte, Int16, Byte, Half and enum targets check the upper
 * bound, and enums the lower bound too; options.Checked then makes the hook return false,
 * options.Saturating clamps to the bound, and with neither flag the value is cast anyway.
 */
using Weldevik.Conversion;
using Weldevik.IO;
using System;
using System.Numerics;
using System.Text;

namespace Weldevik.Internal.TypeConverters
{
    internal class CharConverter : BaseConverter<Char>
    {
        protected override bool ToString(char value, ConversionOptions options, out string result)
        {
            // A one-character string; options.Format and options.FormatProvider are not used.
            result = new string(value, 1);
            return true;
        }
        protected override bool ToByteArray(char value, ConversionOptions options, out byte[] result)
        {
            // Byte order comes from options.Endianness, passed on to BinaryConverter.GetBytes.
            result = BinaryConverter.GetBytes(value, options.Endianness);
            return true;
        }
        protected override bool ToBoolean(char value, ConversionOptions options, out bool result)
        {
            // Only U+0000 is false; every other code unit, including '0', is true.
            result = value != 0;
            return true;
        }
        protected override bool ToSByte(char value, ConversionOptions options, out SByte result)
        {
            // Only code units up to 127 fit; 'é' (233) is refused under Checked or clamped to 127
            // under Saturating.
            if (value > SByte.MaxValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = SByte.MaxValue;
                    return true;
                }
            }
            result = (SByte)value;
            return true;
        }
        protected override bool ToInt16(char value, ConversionOptions options, out Int16 result)
        {
            // Code units from U+8000 upward exceed Int16.MaxValue (32767); with neither flag the
            // unchecked cast wraps U+8000 to -32768.
            if (value > Int16.MaxValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = Int16.MaxValue;
                    return true;
                }
            }
            result = (Int16)value;
            return true;
        }
        protected override bool ToInt32(char value, ConversionOptions options, out Int32 result)
        {
            result = value;
            return true;
        }
        protected override bool ToInt64(char value, ConversionOptions options, out Int64 result)
        {
            result = value;
            return true;
        }
        protected override bool ToInt128(char value, ConversionOptions options, out Int128 result)
        {
            result = (Int128)value;
            return true;
        }
        protected override bool ToByte(char value, ConversionOptions options, out Byte result)
        {
            // U+0100 (256) and above do not fit; with neither flag the unchecked cast keeps the
            // low eight bits, so 256 becomes 0.
            if (value > Byte.MaxValue)
            {
                if (options.Checked)
                {
                    result = 0;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = byte.MaxValue;
                    return true;
                }
            }
            result = (Byte)value;
            return true;
        }
        protected override bool ToUInt16(char value, ConversionOptions options, out UInt16 result)
        {
            result = value;
            return true;
        }
        protected override bool ToUInt32(char value, ConversionOptions options, out UInt32 result)
        {
            result = value;
            return true;
        }
        protected override bool ToUInt64(char value, ConversionOptions options, out UInt64 result)
        {
            result = value;
            return true;
        }
        protected override bool ToUInt128(char value, ConversionOptions options, out UInt128 result)
        {
            result = (UInt128)value;
            return true;
        }
        protected override bool ToHalf(char value, ConversionOptions options, out Half result)
        {
            // Half.MaxValue is 65504, so only code units 65505 to 65535 trip this check, compared
            // in double; values below it can still round, since Half holds integers exactly only
            // up to 2048.
            if (value > (double)Half.MaxValue)
            {
                if (options.Checked)
                {
                    result = Half.Zero;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = Half.MaxValue;
                    return true;
                }
            }
            result = (Half)value;
            return true;
        }
        protected override bool ToSingle(char value, ConversionOptions options, out float result)
        {
            result = value;
            return true;
        }
        protected override bool ToDouble(char value, ConversionOptions options, out Double result)
        {
            result = value;
            return true;
        }
        protected override bool ToDecimal(char value, ConversionOptions options, out decimal result)
        {
            result = value;
            return true;
        }
        protected override bool ToBigInteger(char value, ConversionOptions options, out BigInteger result)
        {
            result = value;
            return true;
        }
        protected override bool ToComplex(char value, ConversionOptions options, out Complex result)
        {
            result = value;
            return true;
        }
        protected override bool ToEnum(Type enumType, char value, ConversionOptions options, out Enum result)
        {
            var metadata = EnumMetadata.GetMetadata(enumType);
            // The code unit's number is compared against the enum's numeric range from
            // EnumMetadata, as in the other converters.
            if (value < metadata.MinNumericValue)
            {
                if (options.Checked)
                {
                    result = null;
                    return false;
                }
                else if (options.Saturating)
                {
                    result = metadata.MinValue;
                    return true;
                }
            }
            if (value > metadata.MaxNumericValue)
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
            // The code unit is passed to Enum.ToObject as its UInt16 number.
            result = (Enum)Enum.ToObject(enumType, (UInt16)value);
            return true;
        }
    }
}
