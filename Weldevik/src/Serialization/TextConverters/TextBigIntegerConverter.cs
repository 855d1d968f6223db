/*
 * Converts BigInteger using invariant-culture text. Every value counts as JSON-compatible, so JSON
 * output is always a number token.
 */
using System.Globalization;
using System.Numerics;

namespace Weldevik.Serialization.TextConverters;

internal class TextBigIntegerConverter : BaseTextNumberConverter<BigInteger>
{
    #region Methods (Protected Override)

    /// <summary>
    /// NumberStyles.Any also accepts text such as "1,000" or a currency symbol. Text that cannot be
    /// parsed gives zero instead of throwing.
    /// </summary>
    protected override BigInteger FromString(string value)
        => BigInteger.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result) ? result : default;

    protected override string ToString(BigInteger value)
        => value.ToString("G", CultureInfo.InvariantCulture);

    protected override bool IsJsonCompatible(BigInteger value) => true;

    #endregion
}
