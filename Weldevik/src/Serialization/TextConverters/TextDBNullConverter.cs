/*
 * DBNull carries no data, so it writes as an empty string, and any string, whatever it contains,
 * reads back as DBNull.Value.
 */
using System;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextDBNullConverter : BaseTextStringConverter<DBNull>
    {
        protected override DBNull FromString(string value)
        {
            return DBNull.Value;
        }

        protected override string ToString(DBNull value)
        {
            return string.Empty;
        }
    }
}
