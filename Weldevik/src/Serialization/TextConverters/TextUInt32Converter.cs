using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
	/// <summary>
	/// Converts uint values to and from invariant-culture text for the number converter base.
	/// </summary>
	internal class TextUInt32Converter : BaseTextNumberConverter<uint>
	{
		protected override uint FromString(string value)
		{
			// Unparseable text, or a value above 4294967295, yields 0.
			if (!uint.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
			{
				return 0u;
			}
			return result;
		}

		protected override string ToString(uint value)
		{
			return value.ToString("G", CultureInfo.InvariantCulture);
		}

		protected override bool IsJsonCompatible(uint value)
		{
			return true;
		}
	}
}
