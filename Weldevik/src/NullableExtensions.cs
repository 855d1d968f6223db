namespace Weldevik
{
    /// <summary>
    /// Contains extension methods for <see cref="Nullable{T}"/> instances.
    /// </summary>
    public static class NullableExtensions
    {
        /// <summary>
        /// Determines whether the specified <paramref name="value"/> is <see langword="null"/> or <see langword="default"/>.
        /// </summary>
        /// <typeparam name="T">
        /// Type of the value.
        /// </typeparam>
        /// <param name="value">
        /// Value to test.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="value"/> is <see langword="null"/> or <see langword="default"/>; otherwise, <see langword="false"/>.
        /// </returns>
        /// <example>
        /// The sample demonstrates how know whether a value is <see langword="null"/> or <see langword="default"/>.
        /// <code language="cs">
        /// <![CDATA[
        /// int? x = null;
        /// var result = x.IsNullOrDefault();
        /// Debug.Assert(result);
        /// ]]>
        /// </code>
        /// </example>
        public static bool IsNullOrDefault<T>(this T? value) where T : struct
        {
            // HasValue is tested first so that Value is never read on null; for int? both null and
            // 0 give true.
            return !value.HasValue || value.Value.Equals(default(T));
        }
    }
}
