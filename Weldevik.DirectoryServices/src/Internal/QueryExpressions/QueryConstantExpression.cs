/*
 * Holds a constant operand with its declared type and renders it as escaped filter text.
 * ToQueryString chooses the format from the runtime value: strings and chars are escaped, numbers
 * use the invariant culture, bools become TRUE or FALSE, Guids and byte arrays become
 * backslash-hex pairs, DateTimes become UTC text and SIDs their string form. Enum values are first
 * converted to their underlying number, and any other type throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Principal;
using System.Text;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Utils;

namespace Weldevik.DirectoryServices.Internal.QueryExpressions;

internal class QueryConstantExpression : QueryExpression
{
    /// <summary>
    /// The declared type, which can differ from the runtime type of the value, for example object
    /// or a nullable type.
    /// </summary>
    private readonly Type _expressionType;
    private readonly object _value;

    public QueryConstantExpression(QueryExpressionNodeType nodeType, Type expressionType, object value)
        : base(nodeType)
    {
        _expressionType = expressionType;
        _value = value;
    }

    public override Type ExpressionType => _expressionType;
    public object Value => _value;

    public override string ToQueryString()
    {
        // Null and the empty string render as empty text, so for example a StartsWith on an empty
        // string leaves only the wildcard.
        if (_value is null or string { Length: 0 }) return string.Empty;

        object value = _value;
        var type = value.GetType();

        if (type.IsNullableType())
            type = Nullable.GetUnderlyingType(type);

        if (type is not null && type.IsEnum)
        {
            // An enum value whose number is 2 is converted to that number and renders as 2.
            type = Enum.GetUnderlyingType(type);
            value = Convert.ChangeType(value, type);
        }

        switch (value)
        {
            case string strValue:
                return string.IsNullOrEmpty(strValue) ? string.Empty : Escape(strValue);
            case char chr:
                return Escape($"{chr}");
        }

        // After the enum conversion, any type IsNumber accepts takes the numeric path.
        if (type.IsNumber())
            return GetFormattedNumericValue(value);

        switch (value)
        {
            case bool boolValue:
                return GetFormattedBoolValue(boolValue);
            case Guid guid:
                return GetFormattedGuidValue(guid);
            case DateTime dateTime:
                return GetFormattedDateTimeValue(dateTime);
            case byte[] bytes:
                return GetFormattedByteArrayValue(bytes);
            case SecurityIdentifier securityIdentifier:
                return GetFormattedSecurityIdentifierValue(securityIdentifier);
        }

        // Values of any other type, such as a TimeSpan or a custom class, cannot be expressed and
        // throw.
        throw Errors.InvalidConstantValue(value);
    }

    private static string GetFormattedBoolValue(bool value)
    {
        return value ? "TRUE" : "FALSE";
    }

    private static string GetFormattedNumericValue(object value)
    {
        // The invariant culture keeps the output independent of the machine, for example 1.5
        // renders as 1.5 and never 1,5.
        return value is IFormattable formattable
                   ? formattable.ToString(null, CultureInfo.InvariantCulture)
                   : value.ToString();
    }

    private static string GetFormattedDateTimeValue(DateTime value)
    {
        // Local times are shifted to UTC first; ToUniversalTime treats an Unspecified kind as
        // local.
        value = value.ToUniversalTime();
        // Fourteen digits of year to second, then .0Z.
        return value.ToString("yyyyMMddHHmmss.0Z", CultureInfo.InvariantCulture);
    }

    private static string GetFormattedGuidValue(Guid value)
    {
        // ToByteArray stores the first three Guid groups little-endian, so the byte order differs
        // from the usual text form.
        return GetFormattedByteArrayValue(value.ToByteArray());
    }

    private static string GetFormattedByteArrayValue(IEnumerable<byte> value)
    {
        var buffer = new StringBuilder();
        foreach (var b in value)
        {
            // Each byte becomes a backslash and two uppercase hex digits, for example bytes 0x0A
            // and 0xFF render as \0A\FF.
            buffer.Append('\\');
            buffer.Append(b.ToString("X2"));
        }

        return buffer.ToString();
    }

    private static string GetFormattedSecurityIdentifierValue(SecurityIdentifier value)
    {
        return value.Value;
    }

    /// <summary>
    /// Replaces each special character with a backslash and the two hex digits of its code, for
    /// example a*b becomes a\2Ab, so user text cannot add wildcards or change the grouping.
    /// </summary>
    private static string Escape(string value)
    {
        var buffer = new StringBuilder();

        if (value != null)
        {
            foreach (var chr in value)
            {
                switch (chr)
                {
                    case '\0':
                        buffer.Append("\\00");
                        break;
                    case '(':
                        buffer.Append("\\28");
                        break;
                    case ')':
                        buffer.Append("\\29");
                        break;
                    case '*':
                        buffer.Append("\\2A");
                        break;
                    case '/':
                        buffer.Append("\\2F");
                        break;
                    case '\u005c':
                        buffer.Append("\\5C");
                        break;
                    default:
                        buffer.Append(chr);
                        break;
                }
            }
        }

        return buffer.ToString();
    }
}
