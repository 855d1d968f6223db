/*
 * Converts DateTime members to and from the forms a directory property can hold: DateTime values,
 * integer counts and strings. For integer counts, the member's TemporalType chooses between file
 * time and raw ticks. Members hold local time, and values of GeneralizedTime or UtcTime syntax, as
 * well as every integer form, pass through UTC. DateTime.MinValue is the empty value: null reads
 * as it and it is written as null.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Globalization;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;
using DirectoryContext = Weldevik.DirectoryServices.Linq.DirectoryContext;

namespace Weldevik.DirectoryServices.Internal.Converters;

internal class DateTimeConverter : Converter<DateTime>
{
    private static readonly DateTime _emptyValue = DateTime.MinValue;
    /// <summary>
    /// This is the earliest instant a file time can express; ToFileTimeLong clamps to it because
    /// ToFileTimeUtc throws for earlier dates.
    /// </summary>
    private static readonly DateTime _minimumFileTimeDate = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    protected override bool IsEmpty(DateTime value)
    {
        return value == _emptyValue;
    }

    protected override DateTime ToMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        object? value)
    {
        var schemaProperty = directoryContext.GetSchemaProperty(dataMember);
        if (schemaProperty is null)
        {
            // Without a schema property the read yields default even for a non-null value, since
            // the syntax checks below depend on that property.
            return default;
        }

        var syntax = schemaProperty.Syntax;
        if (value is null)
        {
            return _emptyValue;
        }

        if (value is DateTime dateTime)
        {
            if (syntax == ActiveDirectorySyntax.GeneralizedTime || syntax == ActiveDirectorySyntax.UtcTime)
            {
                // Values of these syntaxes are taken as UTC and shifted to local time for the
                // member.
                return dateTime.ToLocalTime();
            }
            return dateTime;
        }

        if (value is long longValue)
        {
            if (dataMember.TemporalType == DirectoryTemporalType.FileTime)
            {
                return FromFileTimeLong(longValue);
            }

            // Non-positive counts and long.MaxValue read as the empty value rather than as dates.
            if (longValue <= 0 || longValue == long.MaxValue)
            {
                return default;
            }

            var temp = new DateTime(longValue, DateTimeKind.Utc);
            return temp.ToLocalTime();
        }

        // TryParse uses the current culture here; a string it cannot parse falls through to the
        // base conversion.
        if (value is string stringValue
            && DateTime.TryParse(stringValue, out var parsedValue))
        {
            if (syntax == ActiveDirectorySyntax.GeneralizedTime || syntax == ActiveDirectorySyntax.UtcTime)
            {
                return parsedValue.ToLocalTime();
            }
            return parsedValue;
        }

        return base.ToMemberValue(directoryContext, dataMember, value);
    }

    protected override object? ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        DateTime value)
    {
        var schemaProperty = directoryContext.GetSchemaProperty(dataMember);
        if (schemaProperty is null)
        {
            return null;
        }

        var syntax = schemaProperty.Syntax;

        if (value == _emptyValue)
        {
            return null;
        }

        if (schemaProperty.ManagedType == typeof(DateTime))
        {
            if (syntax == ActiveDirectorySyntax.GeneralizedTime || syntax == ActiveDirectorySyntax.UtcTime)
            {
                return value.ToUniversalTime();
            }

            return value;
        }

        if (schemaProperty.ManagedType == typeof(long))
        {
            var utcTime = value.ToUniversalTime();
            if (dataMember.TemporalType == DirectoryTemporalType.FileTime)
            {
                return ToFileTimeLong(utcTime);
            }

            var ticks = utcTime.Ticks;
            // Yields the tick count of the UTC time, floored at zero.
            return ticks > 0 ? ticks : 0;
        }

        if (schemaProperty.ManagedType == typeof(string))
        {
            if (syntax == ActiveDirectorySyntax.GeneralizedTime || syntax == ActiveDirectorySyntax.UtcTime)
            {
                var utcTime = value.ToUniversalTime();
                // The UTC time is formatted with the current culture, so the stored text depends
                // on the machine's culture settings.
                return utcTime.ToString(CultureInfo.CurrentCulture);
            }

            return value.ToString(CultureInfo.CurrentCulture);
        }

        throw Errors.CannotConvertToDirectoryPropertyValue(dataMember, schemaProperty.Syntax);
    }

    private static DateTime FromFileTimeLong(long value)
    {
        // For example, 0 and long.MaxValue read as default, while a positive count is read as
        // 100-nanosecond intervals since 1601 UTC and then shifted to local time.
        if (value <= 0 || value == long.MaxValue)
        {
            return default;
        }

        var temp = DateTime.FromFileTimeUtc(value);
        return temp.ToLocalTime();
    }

    private static long ToFileTimeLong(DateTime value)
    {
        // For example, a UTC date in the year 1500 is raised to the 1601 minimum and written as
        // file time 0.
        if (value < _minimumFileTimeDate)
        {
            value = _minimumFileTimeDate;
        }

        return value.ToFileTimeUtc();
    }
}
