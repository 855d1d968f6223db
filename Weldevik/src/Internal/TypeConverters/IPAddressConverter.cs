/*
 * Turns an IPAddress into its text form or into bytes, reporting failure by returning false. A
 * null address fails both conversions and yields a null result.
 */
using System.Net;
using System.Text;
using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters
{
    internal class IPAddressConverter : BaseConverter<IPAddress>
    {

        protected override bool ToString(IPAddress value, ConversionOptions options,
            out string result)
        {
            if (value is null)
            {
                result = null;
                return false;
            }
            // IPAddress.ToString gives the standard dotted form for IPv4 and the colon-separated
            // hex form for IPv6.
            result = value.ToString();
            return true;
        }


        protected override bool ToByteArray(IPAddress value,
            ConversionOptions options, out byte[] result)
        {
            if (value is null)
            {
                result = null;
                return false;
            }
            // Byte layout is left to BinaryConverter, using the byte order the caller asked for.
            result = BinaryConverter.GetBytes(value, options.Endianness);
            return true;
        }


    }
}
