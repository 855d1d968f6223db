/*
 * Turns a byte array into text or into one of many value types by overriding the per-type hooks of
 * BaseConverter<byte[]>. Every typed override checks that the array is non-null and at least as
 * long as its target needs, and then either reads from offset 0 and returns true, or sets a
 * default result and returns false. Multi-byte reads go to BinaryConverter with
 * options.Endianness, while single-byte targets are read directly and text output follows
 * options.ByteArrayTextFormat instead. The class has no fields, so no call depends on an earlier
 * one.
 */
using Weldevik.Conversion;
using Weldevik.IO;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Numerics;

namespace Weldevik.Internal.TypeConverters
{
    /// <summary>
    /// Reads values from the start of a byte array using the caller's endianness. Each method needs
    /// a minimum length, and only the leading bytes are read; trailing bytes are ignored.
    /// </summary>
    internal class ByteArrayConverter : BaseConverter<byte[]>
    {

        /// <summary>
        /// Unlike the typed readers, this method checks neither null nor length, so the whole array
        /// goes to StringUtils whatever its size, and the choice rests only on the format option.
        /// </summary>
        protected override bool ToString(byte[] value, ConversionOptions options, out string result)
        {
            // Only Base64 and Hex are handled; any other format gives a failed conversion with a
            // null result.
            switch (options.ByteArrayTextFormat)
            {
                case ByteArrayTextFormat.Base64:
                    result = StringUtils.ToBase64String(value);
                    return true;
                case ByteArrayTextFormat.Hex:
                    result = StringUtils.ToHexString(value);
                    return true;
                default:
                    result = null;
                    return false;
            }

        }
        protected override bool ToBoolean(byte[] value, ConversionOptions options, out bool result)
        {
            // A null or empty array fails rather than throwing; only the first byte is tested, so
            // [0, 1] reads as false.
            if (value != null && value.Length >= 1)
            {
                // Any non-zero first byte, whether 0x01 or 0xFF, maps to true; with a single byte
                // there is no ordering, so options.Endianness is not consulted.
                result = value[0] != 0;
                return true;
            }
            // A failed call leaves result false, the same value a genuine zero byte gives, so
            // callers must check the return value to tell the two apart; every other method here
            // has the same property.
            result = false;
            return false;
        }
        protected override bool ToSByte(byte[] value, ConversionOptions options, out SByte result)
        {
            if (value != null && value.Length >= 1)
            {                
                // This reinterprets the bits and does no range check, so 0xFF becomes -1.
                result = (SByte)value[0];
                return true;
            }
            result = 0;
            return false;
        }
        protected override bool ToInt16(byte[] value, ConversionOptions options, out Int16 result)
        {
            if (value != null && value.Length >= 2)
            {
                // Two bytes are needed; with Big endian, [0x01, 0x02] gives 0x0102 = 258, and with
                // Little endian it gives 0x0201 = 513.
                result = BinaryConverter.ToInt16(value, 0, options.Endianness);
                return true;
            }
            result = 0;
            return false;
        }
        /// <summary>
        /// Four bytes are required, so a 3-byte array fails and leaves 0; with Little endian,
        /// [0x01, 0x00, 0x00, 0x00] reads as 1, and with Big endian the same bytes read as
        /// 0x01000000 = 16777216.
        /// </summary>
        protected override bool ToInt32(byte[] value, ConversionOptions options, out Int32 result)
        {
            if (value != null && value.Length >= 4)
            {
                result = BinaryConverter.ToInt32(value, 0, options.Endianness);
                return true;
            }
            result = 0;
            return false;
        }
        /// <summary>
        /// The length check is the only guard here; the array and offset 0 are handed straight to
        /// BinaryConverter, which makes the actual eight-byte read.
        /// </summary>
        protected override bool ToInt64(byte[] value, ConversionOptions options, out Int64 result)
        {
            if (value != null && value.Length >= 8)
            {
                result = BinaryConverter.ToInt64(value, 0, options.Endianness);
                return true;
            }
            result = 0;
            return false;
        }
        /// <summary>
        /// Sixteen bytes, twice the Int64 minimum; a 15-byte array fails with result 0.
        /// </summary>
        protected override bool ToInt128(byte[] value, ConversionOptions options, out Int128 result)
        {
            if (value != null && value.Length >= 16)
            {
                result = BinaryConverter.ToInt128(value, 0, options.Endianness);
                return true;
            }
            result = 0;
            return false;
        }
        /// <summary>
        /// The byte is returned as is, so an array starting with 0xFF yields 255 here, where
        /// ToSByte yields -1 from the same array; neither method reads options.Endianness.
        /// </summary>
        protected override bool ToByte(byte[] value, ConversionOptions options, out Byte result)
        {
            if (value != null && value.Length >= 1)
            {
                result = value[0];
                return true;
            }
            result = 0;
            return false;
        }
        /// <summary>
        /// Same two-byte minimum as ToInt16; the signed and unsigned readers differ only in the
        /// BinaryConverter method called, so [0xFF, 0xFF] gives 65535 here where ToInt16 gives -1.
        /// </summary>
        protected override bool ToUInt16(byte[] value, ConversionOptions options, out UInt16 result)
        {
            if (value != null && value.Length >= 2)
            {
                result = BinaryConverter.ToUInt16(value, 0, options.Endianness);
                return true;
            }
            result = 0;
            return false;
        }
        /// <summary>
        /// Four bytes, matching ToInt32; only the sign interpretation differs.
        /// </summary>
        protected override bool ToUInt32(byte[] value, ConversionOptions options, out UInt32 result)
        {
            if (value != null && value.Length >= 4)
            {
                result = BinaryConverter.ToUInt32(value, 0, options.Endianness);
                return true;
            }
            result = 0;
            return false;
        }
        /// <summary>
        /// Eight bytes, matching ToInt64.
        /// </summary>
        protected override bool ToUInt64(byte[] value, ConversionOptions options, out UInt64 result)
        {
            if (value != null && value.Length >= 8)
            {
                result = BinaryConverter.ToUInt64(value, 0, options.Endianness);
                return true;
            }
            result = 0;
            return false;
        }
        /// <summary>
        /// Sixteen bytes, matching ToInt128.
        /// </summary>
        protected override bool ToUInt128(byte[] value, ConversionOptions options, out UInt128 result)
        {
            if (value != null && value.Length >= 16)
            {
                result = BinaryConverter.ToUInt128(value, 0, options.Endianness);
                return true;
            }
            result = 0;
            return false;
        }
        /// <summary>
        /// A Half is 16 bits wide, so the two-byte minimum matches ToInt16 and ToUInt16; on failure
        /// the result is Half.Zero rather than a plain 0.
        /// </summary>
        protected override bool ToHalf(byte[] value, ConversionOptions options, out Half result)
        {
            if (value != null && value.Length >= 2)
            {
                result = BinaryConverter.ToHalf(value, 0, options.Endianness);
                return true;
            }
            result = Half.Zero;
            return false;
        }
        /// <summary>
        /// Four bytes, the width of a 32-bit float, the same minimum as ToInt32.
        /// </summary>
        protected override bool ToSingle(byte[] value, ConversionOptions options, out float result)
        {
            if (value != null && value.Length >= 4)
            {
                result = BinaryConverter.ToSingle(value, 0, options.Endianness);
                return true;
            }
            result = 0;
            return false;
        }
        /// <summary>
        /// Eight bytes, the width of a 64-bit double, the same minimum as ToInt64.
        /// </summary>
        protected override bool ToDouble(byte[] value, ConversionOptions options, out Double result)
        {
            if (value != null && value.Length >= 8)
            {
                result = BinaryConverter.ToDouble(value, 0, options.Endianness);
                return true;
            }
            result = 0;
            return false;
        }
        protected override bool ToDecimal(byte[] value, ConversionOptions options, out Decimal result)
        {
            if (value != null && value.Length >= 16)
            {
                // The minimum length is sixteen bytes, the size of a decimal's four 32-bit parts.
                result = BinaryConverter.ToDecimal(value, 0, options.Endianness);
                return true;
            }
            result = 0;
            return false;
        }
        protected override bool ToBigInteger(byte[] value, ConversionOptions options, out BigInteger result)
        {
            // Only one byte is required, since BinaryConverter decides how many bytes it reads for
            // a BigInteger.
            if (value != null && value.Length >= 1)
            {
                result = BinaryConverter.ToBigInteger(value, 0, options.Endianness);
                return true;
            }
            // 0 converts implicitly to BigInteger, so the failure value is BigInteger.Zero.
            result = 0;
            return false;
        }
        protected override bool ToComplex(byte[] value, ConversionOptions options, out Complex result)
        {
            // Sixteen bytes are needed, the size of a Complex's two 64-bit parts.
            if (value != null && value.Length >= 16)
            {
                result = BinaryConverter.ToComplex(value, 0, options.Endianness);
                return true;
            }
            // The literal 0 is converted implicitly to Complex, giving 0 + 0i as the failure
            // value.
            result = 0;
            return false;
        }
        /// <summary>
        /// Two bytes because a .NET char is a 16-bit UTF-16 code unit; the endianness option
        /// decides which of the two bytes is treated as the high one.
        /// </summary>
        protected override bool ToChar(byte[] value, ConversionOptions options, out char result)
        {
            if(value != null && value.Length >= 2)
            {
                result = BinaryConverter.ToChar(value, 0, options.Endianness);
                return true;
            }
            result = '\0';
            return false;
        }
        /// <summary>
        /// Eight bytes, the width of a 64-bit value; on failure the result is DateTime.MinValue,
        /// since a DateTime cannot be null.
        /// </summary>
        protected override bool ToDateTime(byte[] value, ConversionOptions options, out DateTime result)
        {
            if (value != null && value.Length >= 8)
            {
                result = BinaryConverter.ToDateTime(value, 0, options.Endianness);
                return true;
            }
            result = DateTime.MinValue;
            return false;
        }
        protected override bool ToDateTimeOffset(byte[] value, ConversionOptions options, out DateTimeOffset result)
        {
            // Needs ten bytes, two more than the eight that DateTime needs.
            if (value != null && value.Length >= 10)
            {
                result = BinaryConverter.ToDateTimeOffset(value, 0, options.Endianness);
                return true;
            }
            result = DateTimeOffset.MinValue;
            return false;
        }
        protected override bool ToDateOnly(byte[] value, ConversionOptions options, out DateOnly result)
        {
            // Four bytes are enough, which fits a 32-bit day number.
            if (value != null && value.Length >= 4)
            {
                result = BinaryConverter.ToDateOnly(value, 0, options.Endianness);
                return true;
            }
            // DateOnly.MinValue is the failure value, in keeping with the other date and time
            // readers.
            result = DateOnly.MinValue;
            return false;
        }
        /// <summary>
        /// Eight bytes, the same minimum as ToDateTime and ToTimeSpan.
        /// </summary>
        protected override bool ToTimeOnly(byte[] value, ConversionOptions options, out TimeOnly result)
        {
            if (value != null && value.Length >= 8)
            {
                result = BinaryConverter.ToTimeOnly(value, 0, options.Endianness);
                return true;
            }
            result = TimeOnly.MinValue;
            return false;
        }
        /// <summary>
        /// Eight bytes, the same minimum as ToTimeOnly; on failure the result is TimeSpan.Zero.
        /// </summary>
        protected override bool ToTimeSpan(byte[] value, ConversionOptions options, out TimeSpan result)
        {
            if (value != null && value.Length >= 8)
            {
                result = BinaryConverter.ToTimeSpan(value, 0, options.Endianness);

                return true;
            }
            result = TimeSpan.Zero;
            return false;
        }
        /// <summary>
        /// Sixteen bytes, the size of a Guid; the endianness option is passed on like any other
        /// multi-byte read, and failure gives Guid.Empty.
        /// </summary>
        protected override bool ToGuid(byte[] value, ConversionOptions options, out Guid result)
        {
            if (value != null && value.Length >= 16)
            {
                result = BinaryConverter.ToGuid(value, 0, options.Endianness);
                return true;
            }
            result = Guid.Empty;
            return false;
        }
        protected override bool ToVersion(byte[] value, ConversionOptions options, out Version result)
        {
            // Sixteen bytes allow four 32-bit components.
            if (value != null && value.Length >= 16)
            {
                result = BinaryConverter.ToVersion(value, 0, options.Endianness);
                return true;
            }
            // Version is a reference type, so failure sets result to null, and a caller that
            // ignores the return value would get a null reference.
            result = null;
            return false;
        }

        protected override bool ToIPAddress(byte[] value, ConversionOptions options, out IPAddress result)
        {
            // Requires twenty bytes, which is more than a 16-byte IPv6 address, so shorter arrays
            // fail even if they hold a plain address.
            if (value != null && value.Length >= 20)
            {
                result = BinaryConverter.ToIPAddress(value, 0, options.Endianness);
                return true;
            }
            // Failure leaves result null, as it does for the other reference-type targets, Version
            // and PhysicalAddress.
            result = null;
            return false;
        }
        protected override bool ToPhysicalAddress(byte[] value, ConversionOptions options, out PhysicalAddress result)
        {
            // Six bytes is the usual MAC address length; any bytes after the sixth are not read
            // here.
            if (value != null && value.Length >= 6)
            {
                // The endianness option is still passed, even though a hardware address is a plain
                // byte sequence; how it is used is up to BinaryConverter.
                result = BinaryConverter.ToPhysicalAddress(value, 0, options.Endianness);
                return true;
            }
            result = null;
            return false;
        }
        /// <summary>
        /// This override takes enumType as an extra first parameter because the target type varies
        /// per call; the result is returned as a boxed Enum, and failure gives null.
        /// </summary>
        protected override bool ToEnum(Type enumType, byte[] value, ConversionOptions options, out Enum result)
        {
            // Only emptiness is checked here; the width of the enum's underlying type is left to
            // BinaryConverter.ToEnum.
            if(value != null && value.Length > 0)
            {
                // The array, offset 0, the enum type and the endianness all go to
                // BinaryConverter.ToEnum in a single call, so the number of bytes read depends on
                // that method.
                result = BinaryConverter.ToEnum(enumType, value, 0, options.Endianness);
                return true;
            }
            result = null;
            return false;
        }
    }
}
