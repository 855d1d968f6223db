/*
 * Converts a bool to each numeric, character, pointer-sized, byte-array, string and enum target by
 * mapping true to 1 and false to 0, supplying the per-target hooks of BaseConverter<bool>. Every
 * hook except ToEnum always succeeds and returns true. ToEnum alone reads ConversionOptions beyond
 * formatting: it checks the 0 or 1 against the bounds EnumMetadata reports for the enum type, then
 * uses the Checked and Saturating flags to choose between failing, clamping and converting anyway.
 */
using Weldevik.Conversion;
using System;
using System.Net.NetworkInformation;
using System.Numerics;

namespace Weldevik.Internal.TypeConverters
{
    internal class BooleanConverter:BaseConverter<bool>
    {
        /// <summary>
        /// Boolean.ToString ignores the provider, so the text is "True" or "False" whatever
        /// options.FormatProvider holds; options.Format is not consulted at all.
        /// </summary>
        protected override bool ToString(bool value, ConversionOptions options, out string result)
        {
            result = value.ToString(options.FormatProvider);
            return true;
        }
        protected override bool ToByteArray(bool value, ConversionOptions options, out byte[] result)
        {
            // A single byte, 1 for true and 0 for false, so options.Endianness has nothing to
            // reorder.
            result = [(byte)(value ? 1 : 0)];
            return true;
        }
        protected override bool ToSByte(bool value, ConversionOptions options, out SByte result)
        {
            result = (SByte)(value ? 1 : 0);
            return true;
        }
        protected override bool ToInt16(bool value, ConversionOptions options, out Int16 result)
        {
            result = (Int16)(value ? 1 : 0);
            return true;
        }
        protected override bool ToInt32(bool value, ConversionOptions options, out Int32 result)
        {
            result = (value ? 1 : 0);
            return true;
        }
        protected override bool ToInt64(bool value, ConversionOptions options, out Int64 result)
        {
            result = (value ? 1 : 0);
            return true;
        }
        protected override bool ToInt128(bool value, ConversionOptions options, out Int128 result)
        {
            result = (Int128)(value ? 1 : 0);
            return true;
        }
        protected override bool ToByte(bool value, ConversionOptions options, out Byte result)
        {
            result = (Byte)(value ? 1 : 0);
            return true;
        }
        protected override bool ToUInt16(bool value, ConversionOptions options, out UInt16 result)
        {
            result = (UInt16)(value ? 1 : 0);
            return true;
        }
        protected override bool ToUInt32(bool value, ConversionOptions options, out UInt32 result)
        {
            result = (UInt32)(value ? 1 : 0);
            return true;
        }
        protected override bool ToUInt64(bool value, ConversionOptions options, out UInt64 result)
        {
            result = (UInt32)(value ? 1 : 0);
            return true;
        }
        protected override bool ToUInt128(bool value, ConversionOptions options, out UInt128 result)
        {
            result = (UInt128)(UInt32)(value ? 1 : 0);
            return true;
        }
        protected override bool ToHalf(bool value, ConversionOptions options, out Half result)
        {
            result = (Half)(value ? 1 : 0);
            return true;
        }
        protected override bool ToSingle(bool value, ConversionOptions options, out float result)
        {
            result = (value ? 1 : 0);
            return true;
        }
        protected override bool ToDouble(bool value, ConversionOptions options, out Double result)
        {
            result = (value ? 1 : 0);
            return true;
        }
        protected override bool ToDecimal(bool value, ConversionOptions options, out Decimal result)
        {
            result = (Decimal)(value ? 1 : 0);
            return true;
        }
        protected override bool ToBigInteger(bool value, ConversionOptions options, out BigInteger result)
        {
            result = (BigInteger)(value ? 1 : 0);
            return true;
        }
        protected override bool ToComplex(bool value, ConversionOptions options, out Complex result)
        {
            result = (Complex)(value ? 1 : 0);
            return true;
        }        
        protected override bool ToChar(bool value, ConversionOptions options, out char result)
        {
            // Yields the control characters U+0001 and U+0000, not the digits '1' and '0'.
            result = (char)(value ? 1 : 0);
            return true;
        }
        protected override bool ToIntPtr(bool value, ConversionOptions options, out nint result)
        {
            result = new IntPtr(value ? 1 : 0);
            return true;
        }
        protected override bool ToUIntPtr(bool value, ConversionOptions options, out nuint result)
        {
            result = new UIntPtr((uint)(value ? 1 : 0));
            return true;
        }

        /// <summary>
        /// Fails only when options.Checked is set and the 0 or 1 lies outside the enum's numeric
        /// range; with Saturating it clamps to the nearer end, and with neither flag it falls
        /// through to Enum.ToObject.
        /// </summary>
        protected override bool ToEnum(Type enumType, bool value, ConversionOptions options, out Enum result)
        {
            var metadata = EnumMetadata.GetMetadata(enumType);
            // Widened to decimal for comparison with the metadata's numeric bounds; for example,
            // an enum whose smallest numeric value is 2 puts false (0) below the minimum.
            decimal decimalValue = value ? 1 : 0;
            if (decimalValue < metadata.MinNumericValue)
            {
                // Checked is tested before Saturating, so it wins when both are set.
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
            if (decimalValue > metadata.MaxNumericValue)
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
            // Reached when the value is in range, or out of range with neither flag set; the bool
            // itself is handed to Enum.ToObject.
            result = (Enum)Enum.ToObject(enumType, value);
            return true;
        }
    }
}
