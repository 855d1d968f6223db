/*
 * Converts a byte to the other primitive numeric types, char, bool, string, a byte array and enums
 * through the hooks of BaseConverter<Byte>. Since 0 to 255 fits almost every target here, most
 * hooks are plain widening assignments that always succeed. Only SByte and enum targets can be out
 * of range; they share one pattern where options.Checked makes the hook return false,
 * options.Saturating clamps to the nearer bound, and otherwise the value is cast as is.
 */
using Weldevik.Conversion;
using Weldevik.IO;
using System;
using System.Buffers;
using System.Numerics;

namespace Weldevik.Internal.TypeConverters
{
    internal class ByteConverter : BaseConverter<Byte>
    {
       
        protected override bool ToString(byte value, ConversionOptions options, out string result)
        {
            // Both options.Format and options.FormatProvider are used, so a format such as "X2"
            // turns 255 into "FF".
            result = value.ToString(options.Format, options.FormatProvider);
            return true;
        }
        protected override bool ToByteArray(byte value, ConversionOptions options, out byte[] result)
        {
            // A one-element array holding the byte itself.
            result = [value];
            return true;
        }
        protected override bool ToBoolean(byte value, ConversionOptions options, out bool result)
        {        
            // Any nonzero byte is true; only 0 is false.
            result = value != 0;
            return true;
        }
        protected override bool ToSByte(byte value, ConversionOptions options, out SByte result)
        {
            // Bytes 128 to 255 exceed SByte.MaxValue (127).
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
            // Reached in range, or out of range with neither Checked nor Saturating; in the
            // default unchecked context the cast then wraps, so 200 becomes -56.
            result = (SByte)value;
            return true;
        }
        protected override bool ToInt16(byte value, ConversionOptions options, out Int16 result)
        {
            result = value;
            return true;
        }
        protected override bool ToInt32(byte value, ConversionOptions options, out Int32 result)
        {
            result = value;
            return true;
        }
        protected override bool ToInt64(byte value, ConversionOptions options, out Int64 result)
        {
            result = value;
            return true;
        }
        protected override bool ToInt128(byte value, ConversionOptions options, out Int128 result)
        {
            result = (Int128)value;
            return true;
        }
        protected override bool ToUInt16(byte value, ConversionOptions options, out UInt16 result)
        {
            result = value;
            return true;
        }
        protected override bool ToUInt32(byte value, ConversionOptions options, out UInt32 result)
        {
            result = value;
            return true;
        }
        protected override bool ToUInt64(byte value, ConversionOptions options, out UInt64 result)
        {
            result = value;
            return true;
        }
        protected override bool ToUInt128(byte value, ConversionOptions options, out UInt128 result)
        {
            result = (UInt128)value;
            return true;
        }
        protected override bool ToHalf(byte value, ConversionOptions options, out Half result)
        {
            // Every byte fits exactly in Half, whose integers are exact up to 2048.
            result = value;
            return true;
        }
        protected override bool ToSingle(byte value, ConversionOptions options, out float result)
        {
            result = value;
            return true;
        }
        protected override bool ToDouble(byte value, ConversionOptions options, out Double result)
        {
            result = value;
            return true;
        }
        protected override bool ToDecimal(byte value, ConversionOptions options, out decimal result)
        {
            result = value;
            return true;
        }
        protected override bool ToBigInteger(byte value, ConversionOptions options, out BigInteger result)
        {
            result = value;
            return true;
        }
        protected override bool ToComplex(byte value, ConversionOptions options, out Complex result)
        {
            result = value;
            return true;
        }
        protected override bool ToChar(byte value, ConversionOptions options, out char result)
        {
            // Treated as a UTF-16 code unit, so 65 gives 'A'.
            result = (char)value;
            return true;
        }
        protected override bool ToEnum(Type enumType, byte value, ConversionOptions options, out Enum result)
        {
            var metadata = EnumMetadata.GetMetadata(enumType);
            // A byte can fall below the minimum only when the enum's smallest numeric value is
            // above it, e.g. 3 against a minimum of 5.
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
            // Enum.ToObject receives the byte unchanged once the range checks pass or are bypassed
            // by having neither flag set.
            result = (Enum)Enum.ToObject(enumType, value);
            return true;
        }
        
    }
}
