using System;
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
	/// <summary>
	/// Converts UInt128 values to and from invariant-culture text for the number converter base,
	/// and treats every value as JSON-compatible.
	/// </summary>
	internal class TextUInt128Converter : BaseTextNumberConverter<UInt128>
	{
		protected override UInt128 FromString(string value)
		{
			// Unparseable text, including a negative number such as -5, yields zero.
			if (!UInt128.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
			{
				return default(UInt128);
			}
			return result;
		}

		protected override string ToString(UInt128 value)
		{
			return value.ToString("G", CultureInfo.InvariantCulture);
		}

		protected override bool IsJsonCompatible(UInt128 value)
		{
			return true;
		}
	}
}
