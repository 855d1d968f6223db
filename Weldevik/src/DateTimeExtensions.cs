using System;

namespace Weldevik
{
    /// <summary>
    /// A set of extensions for working with dates;
    /// 
    /// Activated via:
    ///     <code>
    ///     using Weldevik
    ///     </code>
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Returns the given date or if null, <see cref="DateTime.MinValue"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTime GetValueOrMin(this DateTime? value)
        {
            return value ?? DateTime.MinValue;
        }

        /// <summary>
        /// Returns the given date or if null, <see cref="DateTime.MaxValue"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTime GetValueOrMax(this DateTime? value)
        {
            return value ?? DateTime.MaxValue;
        }

        /// <summary>
        /// Returns the given date or if null, <see cref="DateTime.Now"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTime GetValueOrNow(this DateTime? value)
        {
            // DateTime.Now is local time with Kind Local.
            return value ?? DateTime.Now;
        }

        /// <summary>
        /// Returns the given date or if null, <see cref="DateTime.Today"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTime GetValueOrToday(this DateTime? value)
        {
            return value ?? DateTime.Today;
        }

        /// <summary>
        /// Gets the first day of the month in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTime GetFirstOfMonth(this DateTime value)
        {
            // The time of day is dropped, and the result has Kind Unspecified whatever the input
            // Kind was.
            return new DateTime(value.Year, value.Month, 1);
        }

        /// <summary>
        /// Gets the last day of the month in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTime GetLastOfMonth(this DateTime value)
        {
            // The result is midnight on the last day, not the end of that day; 2024-02-17 15:00
            // gives 2024-02-29 00:00.
            return value.GetFirstOfMonth().AddDays(DateTime.DaysInMonth(value.Year, value.Month) - 1);
        }

        /// <summary>
        /// Gets the first day of the year in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTime GetFirstOfYear(this DateTime value)
        {
            return new DateTime(value.Year, 1, 1);
        }

        /// <summary>
        /// Gets the last day of the year in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTime GetLastOfYear(this DateTime value)
        {
            // The result is midnight on 31 December, so times later that day fall after it.
            return new DateTime(value.Year, 12, 31);
        }
    }
}
