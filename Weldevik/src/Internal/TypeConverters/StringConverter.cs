/*
 * Parses strings into numbers, dates and times, identifiers, network addresses, URIs and enums,
 * using the number styles, format, culture and date-time styles carried in ConversionOptions. Most
 * methods hand the text to the target type's TryParse and return its result, so malformed or null
 * input yields false rather than an exception. Numeric and TimeSpan parsing trims the input first,
 * while date, Guid, Complex and char parsing receive it untrimmed. ToTimeZoneInfo catches lookup
 * and deserialization exceptions and reports them as failure.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Text;
using Weldevik.Conversion;

namespace Weldevik.Internal.TypeConverters;

internal class StringConverter : BaseConverter<String>
{
    protected override Boolean ToByteArray(String value, ConversionOptions options, out Byte[] result)
    {
        // Any format other than Hex is read as Base64. This method never reports failure itself,
        // leaving malformed text to the extension methods.
        if (options.ByteArrayTextFormat == ByteArrayTextFormat.Hex)
        {
            result = value.FromHexString();
            return true;
        }

        result = value.FromBase64String();
        return true;
    }

    protected override Boolean ToBoolean(String value, ConversionOptions options, out Boolean result)
    {
        // Boolean.TryParse accepts only the words true and false in any letter case, so "1" or
        // "yes" fail.
        return Boolean.TryParse(value?.Trim(), out result);
    }

    protected override Boolean ToSByte(String value, ConversionOptions options, out SByte result)
    {
        // Trimming happens before and independently of NumberStyles, so "  42 " parses to 42 even
        // when the styles forbid surrounding whitespace; the same holds for each numeric parse
        // below.
        return SByte.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToInt16(String value, ConversionOptions options, out Int16 result)
    {
        return Int16.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToInt32(String value, ConversionOptions options, out Int32 result)
    {
        return Int32.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToInt64(String value, ConversionOptions options, out Int64 result)
    {
        return Int64.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToInt128(String value, ConversionOptions options, out Int128 result)
    {
        return Int128.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToByte(String value, ConversionOptions options, out Byte result)
    {
        return Byte.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToUInt16(String value, ConversionOptions options, out UInt16 result)
    {
        return UInt16.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToUInt32(String value, ConversionOptions options, out UInt32 result)
    {
        return UInt32.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToUInt64(String value, ConversionOptions options, out UInt64 result)
    {
        return UInt64.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToUInt128(String value, ConversionOptions options, out UInt128 result)
    {
        return UInt128.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToHalf(String value, ConversionOptions options, out Half result)
    {
        return Half.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToSingle(String value, ConversionOptions options, out Single result)
    {
        return Single.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToDouble(String value, ConversionOptions options, out Double result)
    {
        return Double.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToDecimal(String value, ConversionOptions options, out Decimal result)
    {
        return Decimal.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToBigInteger(String value, ConversionOptions options, out BigInteger result)
    {
        return BigInteger.TryParse(value?.Trim(), options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToComplex(String value, ConversionOptions options, out Complex result)
    {
        // Passed untrimmed, unlike the other numeric parses.
        return ComplexUtils.TryParse(value, options.NumberStyles, options.FormatProvider, out result);
    }

    protected override Boolean ToChar(String value, ConversionOptions options, out Char result)
    {
        if (String.IsNullOrEmpty(value))
        {
            result = default;
            return false;
        }

        // Only the first character is taken and the rest ignored, with no trimming: "abc" gives
        // 'a' and " a" gives a space.
        result = value[0];
        return true;
    }

    protected override Boolean ToDateTime(String value, ConversionOptions options, out DateTime result)
    {
        // Parsing is exact against options.Format when one is given, and the input is not trimmed,
        // so surrounding spaces make it fail unless the style allows them.
        if (options.Format == null) return DateTime.TryParse(value, options.FormatProvider, options.DateTimeStyles, out result);
        return DateTime.TryParseExact(value, options.Format, options.FormatProvider, options.DateTimeStyles, out result);
    }

    protected override Boolean ToDateTimeOffset(String value, ConversionOptions options, out DateTimeOffset result)
    {
        if (options.Format == null) return DateTimeOffset.TryParse(value, options.FormatProvider, options.DateTimeStyles, out result);
        return DateTimeOffset.TryParseExact(value, options.Format, options.FormatProvider, options.DateTimeStyles, out result);
    }

    protected override Boolean ToDateOnly(String value, ConversionOptions options, out DateOnly result)
    {
        if (options.Format == null) return DateOnly.TryParse(value, options.FormatProvider, options.DateTimeStyles, out result);
        return DateOnly.TryParseExact(value, options.Format, options.FormatProvider, options.DateTimeStyles, out result);
    }

    protected override Boolean ToTimeOnly(String value, ConversionOptions options, out TimeOnly result)
    {
        if (options.Format == null) return TimeOnly.TryParse(value, options.FormatProvider, options.DateTimeStyles, out result);
        return TimeOnly.TryParseExact(value, options.Format, options.FormatProvider, options.DateTimeStyles, out result);
    }

    protected override Boolean ToTimeSpan(String value, ConversionOptions options, out TimeSpan result)
    {
        // Trimmed and parsed with the culture's general formats; options.Format and DateTimeStyles
        // play no part here.
        return TimeSpan.TryParse(value?.Trim(), options.FormatProvider, out result);
    }

    protected override Boolean ToGuid(String value, ConversionOptions options, out Guid result)
    {
        // Guid.TryParse accepts the standard layouts, with or without hyphens, braces or
        // parentheses.
        return Guid.TryParse(value, out result);
    }

    protected override Boolean ToVersion(String value, ConversionOptions options, out Version result)
    {
        if (value == null)
        {
            result = null;
            return false;
        }

        return Version.TryParse(value, out result);
    }

    protected override Boolean ToTimeZoneInfo(String value, ConversionOptions options, out TimeZoneInfo result)
    {
        if (!String.IsNullOrEmpty(value))
        {
            try
            {
                // With the Id format, the string names a zone on the local system; otherwise it
                // must be the output of ToSerializedString. An unknown id or a malformed string
                // throws, which the catch turns into false.
                if (options.TimeZoneInfoFormat == TimeZoneInfoFormat.Id)
                {
                    result = TimeZoneInfo.FindSystemTimeZoneById(value);
                    return true;
                }

                result = TimeZoneInfo.FromSerializedString(value);
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }

        result = null;
        return false;
    }

    protected override Boolean ToIPAddress(String value, ConversionOptions options, out IPAddress result)
    {
        if (value == null)
        {
            result = null;
            return false;
        }

        // Accepts IPv4 and IPv6 text, including short IPv4 forms, so "1" parses as 0.0.0.1.
        return IPAddress.TryParse(value, out result);
    }

    protected override Boolean ToPhysicalAddress(String value, ConversionOptions options, out PhysicalAddress result)
    {
        // Letters are upper-cased invariantly before parsing, so "aa-bb-cc-dd-ee-ff" is read as
        // "AA-BB-CC-DD-EE-FF".
        value = value?.ToUpperInvariant();
        return PhysicalAddress.TryParse(value, out result);
    }

    protected override Boolean ToCharArray(String value, ConversionOptions options, out Char[] result)
    {
        // Null input gives a null array but still reports success.
        result = value?.ToCharArray();
        return true;
    }

    protected override Boolean ToStringBuilder(String value, ConversionOptions options, out StringBuilder result)
    {
        // A null string yields an empty builder, and success is always reported.
        result = new StringBuilder(value);
        return true;
    }

    protected override Boolean ToUri(String value, ConversionOptions options, out Uri result)
    {
        // RelativeOrAbsolute lets almost any text succeed, since a plain word such as "page" is a
        // valid relative URI; null fails.
        return Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out result);
    }

    protected override Boolean ToEnum(Type enumType, String value, ConversionOptions options, out Enum result)
    {
        if (value == null)
        {
            result = null;
            return false;
        }

        // The case-sensitive attempt runs first, so an exact match wins when two names differ only
        // in case; the case-insensitive attempt is the fallback. Numeric text such as "2" also
        // parses, even if no member has that value.
        var success = Enum.TryParse(enumType, value, false, out var value1) ||
                      Enum.TryParse(enumType, value, true, out value1);
        // On failure value1 is null, so result is null alongside false.
        result = (Enum)value1;
        return success;
    }
}
