/*
 * Converts a UInt16 into other numeric types, text, bytes, Boolean, Char and enums. Narrowing
 * targets share one rule: an out-of-range value fails when options.Checked is set, clamps to the
 * target maximum when only options.Saturating is set, and otherwise goes through the plain cast.
 * Widening targets assign directly, and each method returns false only in the checked failure
 * case.
 */
using System;
using System.Numerics;

using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters;

internal class UInt16Converter : BaseConverter<UInt16>
{
	protected override bool ToString(UInt16 value, ConversionOptions options, out string result)
	{
		result = value.ToString(options.Format, options.FormatProvider);
		return true;
	}

	protected override bool ToByteArray(UInt16 value, ConversionOptions options, out byte[] result)
	{
		result = BinaryConverter.GetBytes(value, options.Endianness);
		return true;
	}

	protected override bool ToBoolean(UInt16 value, ConversionOptions options, out bool result)
	{
		result = value != 0;
		return true;
	}

	protected override bool ToSByte(UInt16 value, ConversionOptions options, out SByte result)
	{
		// Checked wins when both options are set. Example: 300 exceeds 127; checked gives false,
		// saturating gives 127, and otherwise the cast keeps the low byte, 44.
		if (value > SByte.MaxValue)
		{
			if (options.Checked)
			{
				result = 0;
				return false;
			}

			if (options.Saturating)
			{
				result = SByte.MaxValue;
				return true;
			}
		}

		result = (SByte) value;
		return true;
	}

	protected override bool ToInt16(UInt16 value, ConversionOptions options, out Int16 result)
	{
		// Values 32768 to 65535 exceed Int16.MaxValue; an unflagged cast reinterprets them, so
		// 65535 becomes -1.
		if (value > Int16.MaxValue)
		{
			if (options.Checked)
			{
				result = 0;
				return false;
			}

			if (options.Saturating)
			{
				result = Int16.MaxValue;
				return true;
			}
		}

		result = (Int16) value;
		return true;
	}

	protected override bool ToInt32(UInt16 value, ConversionOptions options, out Int32 result)
	{
		// Every UInt16 fits, so no range check is needed.
		result = value;
		return true;
	}

	protected override bool ToInt64(UInt16 value, ConversionOptions options, out Int64 result)
	{
		result = value;
		return true;
	}

	protected override bool ToInt128(UInt16 value, ConversionOptions options, out Int128 result)
	{
		result = value;
		return true;
	}

	protected override bool ToByte(UInt16 value, ConversionOptions options, out Byte result)
	{
		if (value > Byte.MaxValue)
		{
			if (options.Checked)
			{
				result = 0;
				return false;
			}

			if (options.Saturating)
			{
				result = Byte.MaxValue;
				return true;
			}
		}

		result = (Byte) value;
		return true;
	}

	protected override bool ToUInt32(UInt16 value, ConversionOptions options, out UInt32 result)
	{
		result = value;
		return true;
	}

	protected override bool ToUInt64(UInt16 value, ConversionOptions options, out UInt64 result)
	{
		result = value;
		return true;
	}

	protected override bool ToUInt128(UInt16 value, ConversionOptions options, out UInt128 result)
	{
		result = value;
		return true;
	}

	protected override bool ToHalf(UInt16 value, ConversionOptions options, out Half result)
	{
		// The comparison is done in double; values above Half.MaxValue, 65504, such as 65535, take
		// the checked or saturating path.
		if (value > (double) Half.MaxValue)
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

		result = (Half) value;
		return true;
	}

	protected override bool ToSingle(UInt16 value, ConversionOptions options, out Single result)
	{
		result = value;
		return true;
	}

	protected override bool ToDouble(UInt16 value, ConversionOptions options, out Double result)
	{
		result = value;
		return true;
	}

	protected override bool ToDecimal(UInt16 value, ConversionOptions options, out Decimal result)
	{
		result = value;
		return true;
	}

	protected override bool ToBigInteger(UInt16 value, ConversionOptions options, out BigInteger result)
	{
		result = value;
		return true;
	}

	protected override bool ToComplex(UInt16 value, ConversionOptions options, out Complex result)
	{
		result = value;
		return true;
	}

	protected override bool ToChar(UInt16 value, ConversionOptions options, out Char result)
	{
		// Char is also 16 bits wide, so every value maps to the code unit with the same number.
		result = (Char) value;
		return true;
	}

	protected override bool ToEnum(Type enumType, UInt16 value, ConversionOptions options, out Enum result)
	{
		// Below-minimum is tested before above-maximum, and an out-of-range value with neither
		// option set is still passed to Enum.ToObject.
		EnumMetadata metadata = EnumMetadata.GetMetadata(enumType);

		if (value < metadata.MinNumericValue)
		{
			if (options.Checked)
			{
				result = null;
				return false;
			}

			if (options.Saturating)
			{
				// Saturation returns the metadata's boundary value rather than a clamped number.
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

			if (options.Saturating)
			{
				result = metadata.MaxValue;
				return true;
			}
		}

		result = (Enum) Enum.ToObject(enumType, value);
		return true;
	}
}
