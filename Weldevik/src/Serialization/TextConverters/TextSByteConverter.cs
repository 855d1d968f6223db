/*
 * Converts sbyte values to and from invariant-culture text for the number converter base.
 */
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
	internal class TextSByteConverter : BaseTextNumberConverter<sbyte>
	{
		protected override sbyte FromString(string value)
		{
			// Unparseable or out-of-range text, such as 200, yields 0 instead of an error.
			if (!sbyte.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
			{
				return 0;
			}
			return result;
		}

		protected override string ToString(sbyte value)
		{
			return value.ToString("G", CultureInfo.InvariantCulture);
		}

		protected override bool IsJsonCompatible(sbyte value)
		{
			return true;
		}
	}
}
