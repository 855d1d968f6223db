/*
 * Converts SecurityIdentifier members from and to a SecurityIdentifier, its binary form or its
 * SDDL string, with null staying null in both directions. Writes pick the form by the schema
 * property's managed type.
 */
using System;
using System.Security.Principal;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Converters;

internal class SecurityIdentifierConverter : Converter<SecurityIdentifier>
{
    protected override SecurityIdentifier? ToMemberValue(DirectoryContext directoryContext,
        DirectoryMetaMember dataMember, object? value)
    {
        if (value == null)
        {
            return null;
        }

        // Compatible types
        if (value is SecurityIdentifier securityIdentifier)
        {
            return securityIdentifier;
        }

        // Only arrays within the binary length bounds of a SID are parsed; arrays outside those
        // bounds are not strings either, so they end in the mapping error below.
        if (value is byte[] bytes && bytes.Length >= SecurityIdentifier.MinBinaryLength
                                  && bytes.Length <= SecurityIdentifier.MaxBinaryLength)
        {
            return new SecurityIdentifier(bytes, 0);
        }

        if (value is string s)
        {
            // The constructor parses SDDL text such as "S-1-5-18" and throws for text it cannot
            // parse.
            return new SecurityIdentifier(s);
        }

        throw Errors.CannotConvertToEntityMemberValue(dataMember, value.GetType());
    }

    protected override object? ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember,
        SecurityIdentifier? value)
    {
        if (value == null)
        {
            return null;
        }

        var schemaProperty = directoryContext.GetSchemaProperty(dataMember);
        if (schemaProperty is null)
        {
            return null;
        }

        if (schemaProperty.ManagedType == typeof(SecurityIdentifier))
        {
            return value;
        }

        if (schemaProperty.ManagedType == typeof(byte[]))
        {
            var bytes = new byte[value.BinaryLength];
            // BinaryLength sizes the buffer exactly, and GetBinaryForm fills it from offset 0.
            value.GetBinaryForm(bytes, 0);
            return bytes;
        }

        if (schemaProperty.ManagedType == typeof(string))
        {
            return value.Value;
        }

        throw Errors.CannotConvertToDirectoryPropertyValue(dataMember, schemaProperty.Syntax);
    }
}
