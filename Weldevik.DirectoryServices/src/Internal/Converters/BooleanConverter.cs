/*
 * Maps bool entity members to and from directory values. Reads treat null as false and take a bool
 * as is, and leave any other type to the shared base conversion. Writes emit nothing for false and
 * otherwise shape true to the schema property's managed type. Because false is written as null, a
 * false member and an absent attribute read back the same way.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Globalization;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;
using DirectoryContext = Weldevik.DirectoryServices.Linq.DirectoryContext;

namespace Weldevik.DirectoryServices.Internal.Converters;

internal class BooleanConverter : Converter<bool>
{
    /// <summary>
    /// This is the only value IsEmpty counts as empty, and it is also the value ToDirectoryValue
    /// writes as null.
    /// </summary>
    private const bool EmptyValue = false;

    protected override bool IsEmpty(bool value)
    {
        return value == EmptyValue;
    }

    protected override bool ToMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        object? value)
    {
        if (value is null)
        {
            // null has the meaning "false"
            return false;
        }

        if (value is bool b)
        {
            return b;
        }

        return base.ToMemberValue(directoryContext, dataMember, value);
    }

    protected override object? ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        bool value)
    {
        if (!value)
        {
            // we turn a false value into empty
            return null;
        }

        var schemaProperty = directoryContext.GetSchemaProperty(dataMember);
        // Without a schema property for the member, nothing is written.
        if (schemaProperty is null)
        {
            return null;
        }

        if (schemaProperty.ManagedType == typeof(bool))
        {
            return value;
        }

        if (schemaProperty.ManagedType == typeof(string))
        {
            // Invariant formatting gives "True" for a string-typed attribute; false never reaches
            // this point.
            return value.ToString(CultureInfo.InvariantCulture);
        }

        throw Errors.CannotConvertToDirectoryPropertyValue(dataMember, schemaProperty.Syntax);
    }
}
