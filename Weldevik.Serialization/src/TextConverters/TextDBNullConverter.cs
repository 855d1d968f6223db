namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="DBNull"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextDBNullConverter : BaseTextStringConverter<DBNull>
    {
        /// <summary>
        /// Returns a <see cref="DBNull"/> instance created from the provided string.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <returns>A <see cref="DBNull"/> instance.</returns>
        protected override DBNull FromString(string? value)
        {
            // Whatever the input, including null, the single DBNull instance is returned, since
            // DBNull carries no data.
            return DBNull.Value;
        }

        /// <summary>
        /// Returns a string representing the converted object.
        /// </summary>
        /// <param name="value">The object to convert.</param>
        /// <returns>A string representing the object.</returns>
        protected override string? ToString(DBNull value)
        {
            // DBNull is written as an empty string; reading ignores the text, so any content
            // round-trips to DBNull.Value.
            return string.Empty;
        }
    }
}
