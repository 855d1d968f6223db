/*
 * Converts a UInt32 into other numeric types, text, bytes, Boolean, Char and enums. Narrowing
 * targets share one rule: out-of-range input fails with false when options.Checked is set, clamps
 * to the target maximum when only options.Saturating is set, and otherwise goes through the plain
 * cast, keeping the low bits for integer targets. Widening targets assign directly and always
 * succeed.
 */
using System;
using System.Numerics;

using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters;

internal class UInt32Converter : BaseConverter<UInt32>
{
	protected override bool ToString(UInt32 value, ConversionOptions options, out string result)
	{
		result = value.ToString(options.Format, options.FormatProvider);
		return true;
	}

	protected override bool ToByteArray(UInt32 value, ConversionOptions options, out byte[] result)
	{
		result = BinaryConverter.GetBytes(value, options.Endianness);
		return true;
	}

	protected override bool ToBoolean(UInt32 value, ConversionOptions options, out bool result)
	{
		result = value != 0;
		return true;
	}

	protected override bool ToSByte(UInt32 value, ConversionOptions options, out SByte result)
	{
		// Example: 200 exceeds 127; checked fails, saturating gives 127, and the plain cast gives
		// -56 from the low byte 0xC8.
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

	protected override bool ToInt16(UInt32 value, ConversionOptions options, out Int16 result)
	{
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

	protected override bool ToInt32(UInt32 value, ConversionOptions options, out Int32 result)
	{
		// Values from 2147483648 up wrap negative without a flag, so 4294967295 becomes -1.
		if (value > Int32.MaxValue)
		{
			if (options.Checked)
			{
				result = 0;
				return false;
			}

			if (options.Saturating)
			{
				result = Int32.MaxValue;
				return true;
			}
		}

		result = (Int32) value;
		return true;
	}

	protected override bool ToInt64(UInt32 value, ConversionOptions options, out Int64 result)
	{
		result = value;
		return true;
	}

	protected override bool ToInt128(UInt32 value, ConversionOptions options, out Int128 result)
	{
		result = value;
		return true;
	}

	protected override bool ToByte(UInt32 value, ConversionOptions options, out Byte result)
	{
		// Example: 256 fails when checked, gives 255 when saturating, and casts to 0 otherwise.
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

	protected override bool ToUInt16(UInt32 value, ConversionOptions options, out UInt16 result)
	{
		// Example: 70000 is above 65535; without a flag the cast keeps the low 16 bits, giving
		// 4464.
		if (value > UInt16.MaxValue)
		{
			if (options.Checked)
			{
				result = 0;
				return false;
			}

			if (options.Saturating)
			{
				result = UInt16.MaxValue;
				return true;
			}
		}

		result = (UInt16) value;
		return true;
	}

	protected override bool ToUInt64(UInt32 value, ConversionOptions options, out UInt64 result)
	{
		result = value;
		return true;
	}

	protected override bool ToUInt128(UInt32 value, ConversionOptions options, out UInt128 result)
	{
		result = value;
		return true;
	}

	protected override bool ToHalf(UInt32 value, ConversionOptions options, out Half result)
	{
		// Tested in double, so any value above 65504 counts as out of range for Half.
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

	protected override bool ToSingle(UInt32 value, ConversionOptions options, out Single result)
	{
		// Single holds 24 significant bits, so values above 16777216 can round: 16777217 becomes
		// 16777216.
		result = value;
		return true;
	}

	protected override bool ToDouble(UInt32 value, ConversionOptions options, out Double result)
	{
		result = value;
		return true;
	}

	protected override bool ToDecimal(UInt32 value, ConversionOptions options, out Decimal result)
	{
		result = value;
		return true;
	}

	protected override bool ToBigInteger(UInt32 value, ConversionOptions options, out BigInteger result)
	{
		result = value;
		return true;
	}

	protected override bool ToComplex(UInt32 value, ConversionOptions options, out Complex result)
	{
		result = value;
		return true;
	}

	protected override bool ToChar(UInt32 value, ConversionOptions options, out Char result)
	{
		// Char is 16 bits, so the limit is UInt16.MaxValue and saturation yields the highest code
		// unit, 0xFFFF.
		if (value > UInt16.MaxValue)
		{
			if (options.Checked)
			{
				result = (char) 0;
				return false;
			}

			if (options.Saturating)
			{
				result = unchecked((Char) 0xFFFF);
				return true;
			}
		}

		result = (Char) value;
		return true;
	}

	protected override bool ToEnum(Type enumType, UInt32 value, ConversionOptions options, out Enum result)
	{
		// Checked returns false with a null result; saturating returns the enum's boundary member
		// from the metadata; otherwise Enum.ToObject builds the value.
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

		// With neither option set, an out-of-range value still reaches Enum.ToObject.
		result = (Enum) Enum.ToObject(enumType, value);
		return true;
	}
}
