/*
 * Converts PhysicalAddress values to and from their hexadecimal text, giving null when the text
 * does not parse.
 */
namespace Weldevik.Serialization.TextConverters;

using System.Net.NetworkInformation;

internal class TextPhysicalAddressConverter : BaseTextStringConverter<PhysicalAddress>
{
    protected override PhysicalAddress FromString(string value)
    {
        if (!TryParse(value, out PhysicalAddress physicalAddress))
        {
            return null;
        }

        return physicalAddress;
    }
    protected override string ToString(PhysicalAddress value)
    {
        return value?.ToString();
    }

    private static bool TryParse(string text, out PhysicalAddress result)
    {
        // Upper-casing with invariant rules first means lower-case hex digits reach the parser as
        // upper case; null text stays null.
        text = text?.ToUpperInvariant();
        return PhysicalAddress.TryParse(text, out result);
    }
}
