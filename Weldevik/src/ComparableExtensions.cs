using System;
using System.Collections.Generic;

namespace Weldevik
{
    /// <summary>
    /// Extensions for the <see cref="IComparable"/> interface.
    /// 
    /// All of the extension methods are null safe, and failures are
    /// defined silently to simplify code.
    /// </summary>
    public static class ComparableExtensions
    {
        /// <summary>
        /// Returns true if value1 > value2
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static Boolean IsGreaterThan<T>(this T value1, T value2)
            where T : IComparable
        {
            // Uses the null-safe comparison below, so a null value1 is never greater than
            // anything.
            return Compare(value1, value2) > 0;
        }

        /// <summary>
        /// Returns true if value1 > value2
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static Boolean IsGreaterThan<T>(this T? value1, T? value2)
            where T : struct, IComparable
        {
            // An empty nullable sorts before any value, so null.IsGreaterThan(5) is false and
            // 5.IsGreaterThan(null) is true.
            return Compare(value1, value2) > 0;
        }

        /// <summary>
        /// Returns true if value1 >= value2
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static Boolean IsGreaterThanOrEqual<T>(this T value1, T value2)
            where T : IComparable
        {
            return Compare(value1, value2) >= 0;
        }

        /// <summary>
        /// Returns true if value1 >= value2
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static Boolean IsGreaterThanOrEqual<T>(this T? value1, T? value2)
            where T : struct, IComparable
        {
            return Compare(value1, value2) >= 0;
        }

        /// <summary>
        /// Returns true if value1 is less than value2
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static Boolean IsLessThan<T>(this T value1, T value2)
            where T : IComparable
        {
            return Compare(value1, value2) < 0;
        }

        /// <summary>
        /// Returns true if value1 is less than value2
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static Boolean IsLessThan<T>(this T? value1, T? value2)
            where T : struct, IComparable
        {
            return Compare(value1, value2) < 0;
        }

        /// <summary>
        /// Returns true if value1 is less than or equal value2
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static Boolean IsLessThanOrEqual<T>(this T value1, T value2)
            where T : IComparable
        {
            return Compare(value1, value2) <= 0;
        }

        /// <summary>
        /// Returns true if value1 is less than or equal value2
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static Boolean IsLessThanOrEqual<T>(this T? value1, T? value2)
            where T : struct, IComparable
        {
            return Compare(value1, value2) <= 0;
        }

        /// <summary>
        /// Clamps the value to the range; ie the value will be
        ///   minValue &lt;= value &lt;= maxValue
        ///   
        /// This function assumes minValue is less than maxValue
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public static T Clamp<T>(this T value, T minValue, T maxValue)
            where T : IComparable
        {
            // The lower bound is checked first, so if minValue > maxValue a value below minValue
            // returns minValue. For example, 0 clamped to (5, 3) gives 5.
            return IsLessThan(value, minValue)
                ? minValue
                : IsGreaterThan(value, maxValue)
                    ? maxValue
                    : value;
        }

        /// <summary>
        /// Clamps the value to the range; ie the value will be
        ///   minValue &lt;= value &lt;= maxValue
        ///   
        /// This function assumes minValue is less than maxValue
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public static T? Clamp<T>(this T? value, T? minValue, T? maxValue)
            where T : struct, IComparable
        {
            // A null value is below any non-null minimum, so clamping null with a non-null
            // minValue returns minValue.
            return IsLessThan(value, minValue)
                ? minValue
                : IsGreaterThan(value, maxValue)
                    ? maxValue
                    : value;
        }


        // private methods

        private static Int32 Compare<T>(T value1, T value2)
            where T : IComparable
        {
            // Don't use the IComparable.CompareTo, since it could be incorrectly
            // implemented to throw an exception on a null value.  Also assume that
            // null is less than anything else.
            // 
            // Another reason to use a comparer is that some classes implement
            // the non-generic version of IComparable (ie a number is not allowed to be
            // compared to a string).

            if (value1 == null)
            {
                // Null sorts before every non-null value, and two nulls compare as equal.
                return (value2 == null) ? 0 : -1;
            }

            if (value2 == null)
            {
                return 1;
            }

            // The same reference is equal without calling the comparer.
            if (ReferenceEquals(value1, value2))
            {
                return 0;
            }

            // Comparer<T>.Default uses IComparable<T> when T has it, otherwise the non-generic
            // CompareTo.
            return Comparer<T>.Default.Compare(value1, value2);
        }

        private static Int32 Compare<T>(T? value1, T? value2)
            where T : struct, IComparable
        {
            // Don't use the IComparable.CompareTo, since it could be incorrectly
            // implemented to throw an exception on a null value.  Also assume that
            // null is less than anything else.
            // 
            // Another reason to use a comparer is that some classes implement
            // the non-generic version of IComparable (ie a number is not allowed to be
            // compared to a string).

            if (!value1.HasValue)
            {
                // An empty nullable sorts before any value; two empty nullables are equal.
                return value2.HasValue ? -1 : 0;
            }

            if (!value2.HasValue)
            {
                return 1;
            }

            // Both sides hold values here, so the comparison is between the underlying T values.
            return Comparer<T?>.Default.Compare(value1, value2);
        }
    }
}
