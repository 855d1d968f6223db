/*
 * Converts TimeOnly values to and from text by way of DateTime, with no time zone adjustment.
 */
using System;
using System.Globalization;

namespace Weldevik.Serialization.TextConverters
{
	internal class TextTimeOnlyConverter : BaseTextTimeConverter<TimeOnly>
	{
		protected override TimeOnly FromString(string value)
		{
			// Only the time of day of the parsed DateTime is kept. Any date part is dropped, and
			// unparseable text yields midnight.
			if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var result))
			{
				return TimeOnly.FromDateTime(result);
			}
			return default(TimeOnly);
		}

		protected override string ToString(TimeOnly value)
		{
			// The ticks become a DateTime on the minimum date, so the round-trip format writes
			// that date before the time.
			DateTime dateTime = new DateTime(value.Ticks);
			return dateTime.ToString("O", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A time of day carries no zone, so the value is returned unchanged.
		/// </summary>
		protected override TimeOnly ToLocalTime(TimeOnly value)
		{
			return value;
		}

		protected override TimeOnly ToUniversalTime(TimeOnly value)
		{
			return value;
		}
	}
}
