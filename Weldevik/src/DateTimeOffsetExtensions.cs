using System;

namespace Weldevik
{
    /// <summary>
    /// A set of extensions for working with dates.
    /// 
    /// Activated via:
    ///     <code>
    ///     using Weldevik
    ///     </code>
    /// </summary>
    public static class DateTimeOffsetExtensions
    {
        /// <summary>
        /// Returns the given date or if null, <see cref="DateTimeOffset.MinValue"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTimeOffset GetValueOrMin(this DateTimeOffset? value)
        {
            return value ?? DateTimeOffset.MinValue;
        }

        /// <summary>
        /// Returns the given date or if null, <see cref="DateTimeOffset.MaxValue"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTimeOffset GetValueOrMax(this DateTimeOffset? value)
        {
            return value ?? DateTimeOffset.MaxValue;
        }

        /// <summary>
        /// Returns the given date or if null, <see cref="DateTimeOffset.Now"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTimeOffset GetValueOrNow(this DateTimeOffset? value)
        {
            return value ?? DateTimeOffset.Now;
        }

        /// <summary>
        /// Returns the given date or if null, <see cref="DateTime.Today"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTimeOffset GetValueOrToday(this DateTimeOffset? value)
        {
            // Now.Date has Kind Unspecified, so the constructor applies the local offset that is
            // in effect for that date.
            return value ?? new DateTimeOffset(DateTimeOffset.Now.Date);
        }

        /// <summary>
        /// Gets the first day of the month in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTimeOffset GetFirstOfMonth(this DateTimeOffset value)
        {
            // The offset of the input is kept, so the first of the month is in the same offset as
            // the value.
            return new DateTimeOffset(value.Year, value.Month, 1, 0, 0, 0, value.Offset);
        }

        /// <summary>
        /// Gets the last day of the month in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTimeOffset GetLastOfMonth(this DateTimeOffset value)
        {
            // Midnight on the last day in the input's offset; for example, 2024-04-10 +02:00 gives
            // 2024-04-30 00:00 +02:00.
            return value.GetFirstOfMonth().AddDays(DateTime.DaysInMonth(value.Year, value.Month) - 1);
        }

        /// <summary>
        /// Gets the first day of the year in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTimeOffset GetFirstOfYear(this DateTimeOffset value)
        {
            return new DateTimeOffset(value.Year, 1, 1, 0, 0, 0, value.Offset);
        }

        /// <summary>
        /// Gets the last day of the year in which the date occurs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTimeOffset GetLastOfYear(this DateTimeOffset value)
        {
            // Midnight on 31 December in the input's offset.
            return new DateTimeOffset(value.Year, 12, 31, 0, 0, 0, value.Offset);
        }
    }
}
