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
    public static class DateOnlyExtensions
    {
        /// <summary>
        /// Returns the given date or if null, <see cref="DateOnly.MinValue"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateOnly GetValueOrMin(this DateOnly? value)
        {
            return value ?? DateOnly.MinValue;
        }

        /// <summary>
        /// Returns the given date or if null, <see cref="DateOnly.MaxValue"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateOnly GetValueOrMax(this DateOnly? value)
        {
            return value ?? DateOnly.MaxValue;
        }

        /// <summary>
        /// Returns the given date or if null, <see cref="DateTime.Today"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateOnly GetValueOrToday(this DateOnly? value)
        {
            // Today is taken from the local clock, so the result depends on the machine's time
            // zone.
            return value ?? DateOnly.FromDateTime(DateTime.Today);
        }

        /// <summary>
        /// Gets the first day of the month in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateOnly GetFirstOfMonth(this DateOnly value)
        {
            // For 2024-02-17 this gives 2024-02-01.
            return new DateOnly(value.Year, value.Month, 1);
        }

        /// <summary>
        /// Gets the last day of the month in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateOnly GetLastOfMonth(this DateOnly value)
        {
            // DaysInMonth handles month lengths and leap years; 2024-02-17 gives 2024-02-29.
            return value.GetFirstOfMonth().AddDays(DateTime.DaysInMonth(value.Year, value.Month) - 1);
        }

        /// <summary>
        /// Gets the first day of the year in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateOnly GetFirstOfYear(this DateOnly value)
        {
            return new DateOnly(value.Year, 1, 1);
        }

        /// <summary>
        /// Gets the last day of the year in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateOnly GetLastOfYear(this DateOnly value)
        {
            // For any date in 2023 this gives 2023-12-31.
            return new DateOnly(value.Year, 12, 31);
        }
    }
}
