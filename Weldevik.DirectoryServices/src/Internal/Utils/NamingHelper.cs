/*
 * Splits LDAP distinguished names into designator and value pairs, and escapes values for use in
 * them. ParseComponents walks the string once, collecting characters into the designator until an
 * equals sign and into the value after it, and emits a pair at each comma that starts a new
 * known-designator component. A backslash makes the next character literal. Escape works in the
 * other direction, prefixing each reserved character with a backslash.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal static class NamingHelper
{
    internal const string LdapUriScheme = "LDAP";
    internal const string SchemeDelimiter = "://";
    internal const string LocalHost = "localhost";

    internal const char PathComponentSeparator = ',';
    internal const char DesignatorValueSeparator = '=';
    private const char EscapeIndicator = '\\';

    internal const string CommonNameDesignator = "CN";
    internal const string DomainDesignator = "DC";
    internal const string OrganizationalUnitDesignator = "OU";

    private const string CharactersToEscape = """,\#+<>;"=/""";
    internal const int DefaultLdapPort = 389;

    private static readonly string[] _knownDesignators = new[]
    {
        CommonNameDesignator,
        DomainDesignator,
        OrganizationalUnitDesignator,
        "L",
        "O",
        "ST",
        "C",
        "STREET",
        "UID"
    };

    /// <summary>
    /// Prefixes such as "CN=" and "OU=" decide whether a comma starts a new component.
    /// </summary>
    private static readonly string[] _designatorPrefixes = _knownDesignators.Select(x => x + '=').ToArray();

    /// <summary>
    /// The parse result is ignored here; a name ending in a lone backslash yields only the
    /// components added before it.
    /// </summary>
    internal static DirectoryPathComponentCollection GetPathComponentsFromDistinguishedName(string distinguishedName)
    {
        var components = new DirectoryPathComponentCollection();
        ParseComponents(components, distinguishedName);
        return components;
    }

    internal static bool ParseComponents(DirectoryPathComponentCollection components, string value)
    {
        var designator = string.Empty;
        var designatorValue = string.Empty;
        var designatorValuePart = false;
        var addComponent = false;

        for (int index = 0; index < value.Length; index++)
        {
            var c = value[index];
            char? unescapedChar = null;

            // An escaped character is kept as plain text even if it is a comma or equals sign; a
            // trailing backslash with nothing after it makes the parse return false.
            if (c == EscapeIndicator)
            {
                index++;
                if (index < value.Length)
                {
                    unescapedChar = value[index];
                }
                else
                {
                    return false;
                }
            }
            else if (c == DesignatorValueSeparator)
            {
                // Every later equals sign in the same component also lands here and is dropped, so
                // "CN=a=b" gives the value "ab".
                designatorValuePart = true;
            }
            else if (c == PathComponentSeparator)
            {
                addComponent = true;
                // A comma not followed by a known prefix stays part of the value; for example
                // "CN=Smith, John,OU=Staff" gives CN "Smith, John" and then OU "Staff".
                if (index < value.Length - 1)
                {
                    var theRestOfComponent = value[(index + 1)..];
                    if (!_designatorPrefixes.Any(prefix => theRestOfComponent.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
                    {
                        addComponent = false;
                        unescapedChar = c;
                    }
                }
            }
            else
            {
                unescapedChar = c;
            }

            if (unescapedChar != null)
            {
                if (designatorValuePart)
                {
                    designatorValue += unescapedChar.Value.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    designator += unescapedChar.Value.ToString(CultureInfo.InvariantCulture);
                }
            }

            if (addComponent)
            {
                components.Add(designator, designatorValue);
                addComponent = false;
                designatorValuePart = false;
                designator = designatorValue = string.Empty;
            }
        }

        // The last component has no closing comma, so it is added here, but only when both
        // designator and value are non-empty.
        if (!string.IsNullOrEmpty(designator) && !string.IsNullOrEmpty(designatorValue))
        {
            components.Add(designator, designatorValue);
        }

        return true;
    }

    internal static string Escape(IEnumerable<char> value)
    {
        // Each reserved character becomes a backslash followed by that character, so "a,b" becomes
        // "a\,b"; all other characters pass through unchanged.
        return string.Join(null, value.Select(character => new
        {
            item = character,
            itemValue = !CharactersToEscape.Contains(character) ?
                new string(character, 1) :
                EscapeIndicator + character.ToString()
        })
        .Select(e => e.itemValue));
    }
}
