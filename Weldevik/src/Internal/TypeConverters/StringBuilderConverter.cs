/*
 * Supplies the base with a lambda giving a builder's text, with null staying null.
 */
using System.Text;

namespace Weldevik.Internal.TypeConverters;

internal class StringBuilderConverter : BaseConverter<StringBuilder, String>
{
    public StringBuilderConverter()
        : base(x => x?.ToString())
    {
    }
}
