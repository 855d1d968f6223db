using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
	/// <summary>
	/// Converts ushort values to and from invariant-culture text for the number converter base.
	/// </summary>
	internal class TextUInt16Converter : BaseTextNumberConverter<ushort>
	{
		protected override ushort FromString(string value)
		{
			// Text outside 0 to 65535, such as 70000, yields 0.
			if (!ushort.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
			{
				return 0;
			}
			return result;
		}

		protected override string ToString(ushort value)
		{
			return value.ToString("G", CultureInfo.InvariantCulture);
		}

		protected override bool IsJsonCompatible(ushort value)
		{
			return true;
		}
	}
}
