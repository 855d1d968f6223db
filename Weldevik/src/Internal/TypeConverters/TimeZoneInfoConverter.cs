/*
 * Turns a TimeZoneInfo into text, either its Id or its serialized form, chosen by options.
 */
using Weldevik.Conversion;

namespace Weldevik.Internal.TypeConverters;

internal class TimeZoneInfoConverter : BaseConverter<TimeZoneInfo>
{
    protected override Boolean ToString(TimeZoneInfo value, ConversionOptions options, out String result)
    {
        if (value is null)
        {
            result = null;
            return false;
        }

        // Failures while producing the text are caught and reported as false with a null result.
        try
        {
            if (options.TimeZoneInfoFormat == TimeZoneInfoFormat.Id)
            {
                result = value.Id;
                return true;
            }

            result = value.ToSerializedString();
            return true;
        }
        catch
        {
            result = null;
            return false;
        }
    }
}
