using System.Net;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="IPAddress"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    internal class TextIpAddressConverter : BaseTextStringConverter<IPAddress>
    {
        /// <summary>
        /// Null or malformed input yields null instead of throwing.
        /// </summary>
        protected override IPAddress? FromString(string? value)
        {
            return IPAddress.TryParse(value, out var ipAddress)
                ? ipAddress
                : null;
        }

        protected override string? ToString(IPAddress value)
        {
            // Null-conditional because a null address must be written as null text rather than
            // throw.
            return value?.ToString();
        }
    }
}
