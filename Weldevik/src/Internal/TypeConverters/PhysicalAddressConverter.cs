/*
 * Turns a PhysicalAddress into text or bytes, reporting failure by returning false. A null address
 * fails both conversions with a null result.
 */
using System.Net.NetworkInformation;
using System.Text;
using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters
{
    internal class PhysicalAddressConverter : BaseConverter<PhysicalAddress>
    {

        protected override bool ToString(PhysicalAddress value, ConversionOptions options,
            out string result)
        {
            if (value is null)
            {
                result = null;
                return false;
            }
            // PhysicalAddress.ToString writes each byte as two uppercase hex digits with no
            // separators.
            result = value.ToString();
            return true;
        }


        protected override bool ToByteArray(PhysicalAddress value,
            ConversionOptions options, out byte[] result)
        {
            if (value is null)
            {
                result = null;
                return false;
            }
            // BinaryConverter builds the bytes, given the byte order from options.Endianness.
            result = BinaryConverter.GetBytes(value, options.Endianness);
            return true;
        }
    }
}
