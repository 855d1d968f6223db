/*
 * Converts float values to and from invariant-culture text for the number converter base.
 */
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
	internal class TextSingleConverter : BaseTextNumberConverter<float>
	{
		protected override float FromString(string value)
		{
			if (!float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
			{
				// Unparseable text yields 0.
				return 0f;
			}
			return result;
		}

		protected override string ToString(float value)
		{
			return value.ToString("G", CultureInfo.InvariantCulture);
		}

		protected override bool IsJsonCompatible(float value)
		{
			// NaN and both infinities report false, because JSON numbers cannot represent them.
			// Every finite value reports true.
			if (!float.IsNaN(value))
			{
				return !float.IsInfinity(value);
			}
			return false;
		}
	}
}
