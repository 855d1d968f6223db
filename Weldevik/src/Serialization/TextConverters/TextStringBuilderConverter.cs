/*
 * Maps a StringBuilder to its current text and reads text back into a new StringBuilder.
 */
using System.Text;

namespace Weldevik.Serialization.TextConverters
{
	internal class TextStringBuilderConverter : BaseTextStringConverter<StringBuilder>
	{
		protected override StringBuilder FromString(string value)
		{
			return new StringBuilder(value);
		}

		protected override string ToString(StringBuilder value)
		{
			return value.ToString();
		}
	}
}
