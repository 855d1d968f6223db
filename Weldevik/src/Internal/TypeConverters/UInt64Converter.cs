/*
 * Converts a UInt64 into other numeric types, text, bytes, Boolean, Char and enums. Each integer
 * target that cannot hold every UInt64 is range-checked: out-of-range input fails when
 * options.Checked is set, clamps to the maximum when only options.Saturating is set, and otherwise
 * is truncated by the cast. Conversions to Int128, UInt128, Decimal and BigInteger are exact.
 */
using System;
using System.Numerics;

using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters;

internal class UInt64Converter : BaseConverter<UInt64>
{
	protected override bool ToString(UInt64 value, ConversionOptions options, out string result)
	{
		result = value.ToString(options.Format, options.FormatProvider);
		return true;
	}

	protected override bool ToByteArray(UInt64 value, ConversionOptions options, out byte[] result)
	{
		result = BinaryConverter.GetBytes(value, options.Endianness);
		return true;
	}

	protected override bool ToBoolean(UInt64 value, ConversionOptions options, out bool result)
	{
		result = value != 0;
		return true;
	}

	protected override bool ToSByte(UInt64 value, ConversionOptions options, out SByte result)
	{
		// The cast to UInt64 is needed because an sbyte constant has no implicit conversion to
		// ulong, unlike the int constants compared further down.
		if (value > (UInt64) SByte.MaxValue)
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

	protected override bool ToInt16(UInt64 value, ConversionOptions options, out Int16 result)
	{
		// Example: 40000 casts to -25536 without a flag.
		if (value > (UInt64) Int16.MaxValue)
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

	protected override bool ToInt32(UInt64 value, ConversionOptions options, out Int32 result)
	{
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

	protected override bool ToInt64(UInt64 value, ConversionOptions options, out Int64 result)
	{
		// Values from 2^63 up exceed Int64.MaxValue; the plain cast reinterprets them, so
		// UInt64.MaxValue becomes -1.
		if (value > Int64.MaxValue)
		{
			if (options.Checked)
			{
				result = 0;
				return false;
			}

			if (options.Saturating)
			{
				result = Int64.MaxValue;
				return true;
			}
		}

		result = (Int64) value;
		return true;
	}

	protected override bool ToInt128(UInt64 value, ConversionOptions options, out Int128 result)
	{
		result = value;
		return true;
	}

	protected override bool ToByte(UInt64 value, ConversionOptions options, out Byte result)
	{
		// Example: 1000 casts to 232 without a flag, since only the low byte survives.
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

	protected override bool ToUInt16(UInt64 value, ConversionOptions options, out UInt16 result)
	{
		// Example: 65536 saturates to 65535 or casts to 0.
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

	protected override bool ToUInt32(UInt64 value, ConversionOptions options, out UInt32 result)
	{
		// Example: 4294967296 fails when checked, gives 4294967295 when saturating, and casts to 0
		// otherwise.
		if (value > UInt32.MaxValue)
		{
			if (options.Checked)
			{
				result = 0;
				return false;
			}

			if (options.Saturating)
			{
				result = UInt32.MaxValue;
				return true;
			}
		}

		result = (UInt32) value;
		return true;
	}

	protected override bool ToUInt128(UInt64 value, ConversionOptions options, out UInt128 result)
	{
		result = value;
		return true;
	}

	protected override bool ToHalf(UInt64 value, ConversionOptions options, out Half result)
	{
		// The value is widened to double for the test; anything above 65504 is out of range.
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

	protected override bool ToSingle(UInt64 value, ConversionOptions options, out Single result)
	{
		// Single keeps 24 significant bits, so large values round to the nearest representable
		// one.
		result = value;
		return true;
	}

	protected override bool ToDouble(UInt64 value, ConversionOptions options, out Double result)
	{
		// Double keeps 53 significant bits; UInt64.MaxValue rounds to 2^64.
		result = value;
		return true;
	}

	protected override bool ToDecimal(UInt64 value, ConversionOptions options, out Decimal result)
	{
		result = value;
		return true;
	}

	protected override bool ToBigInteger(UInt64 value, ConversionOptions options, out BigInteger result)
	{
		result = value;
		return true;
	}

	protected override bool ToComplex(UInt64 value, ConversionOptions options, out Complex result)
	{
		result = value;
		return true;
	}

	protected override bool ToChar(UInt64 value, ConversionOptions options, out Char result)
	{
		// Char is 16 bits, so anything above 65535 is out of range and saturates to 0xFFFF.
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

	protected override bool ToEnum(Type enumType, UInt64 value, ConversionOptions options, out Enum result)
	{
		EnumMetadata metadata = EnumMetadata.GetMetadata(enumType);

		// The numeric bounds come from the enum's metadata; checked fails with null, saturating
		// returns the boundary member, and otherwise the value goes to Enum.ToObject unchanged.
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

		result = (Enum) Enum.ToObject(enumType, value);
		return true;
	}
}
