using System.Globalization;
using System.Text;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.Diagnostics;

namespace Weldevik.DirectoryServices.Internal;

internal static class NamingHelper
{
    #region Constants

    internal const char PathComponentSeparator = ',';
    internal const char DesignatorValueSeparator = '=';
    const char EscapeIndicator = '\\';
    internal const string CommonNameDesignator = "CN";
    internal const string DomainDesignator = "DC";
    internal const string OrganizationalUnitDesignator = "OU";
    static readonly string[] _knownDesignators = [
        CommonNameDesignator, DomainDesignator, OrganizationalUnitDesignator, "L", "O", "ST", "C", "STREET", "UID"
    ];
    /// <summary>
    /// These are the characters that Escape prefixes with a backslash.
    /// </summary>
    const string CharactersToEscape = ",\\#+<>;\"=/";
    /// <summary>
    /// Each known designator is followed by '=', as in "CN=" or "DC=", and is matched
    /// case-insensitively after a comma to decide whether a new component starts.
    /// </summary>
    static readonly string[] _designatorPrefixes = [.. _knownDesignators.Select(x => $"{x}{DesignatorValueSeparator}")];

    #endregion

    #region Public Methods

    public static string MakeLdapPath(params string[] components)
    {
        var builder = new StringBuilder();
        builder.Append("LDAP");
        builder.Append(Uri.SchemeDelimiter);
        builder.Append(components.Combine('/'));
        return builder.ToString();
    }

    /// <summary>
    /// A '/' is added only when path does not already end with one, and a null or empty component
    /// returns path unchanged. path must not be empty, because builder[^1] needs at least one
    /// character.
    /// </summary>
    public static string AppendPathComponent(string path, string? component)
    {
        var builder = new StringBuilder();
        builder.Append(path);

        if (!string.IsNullOrEmpty(component))
        {
            if (builder[^1] != '/')
            {
                builder.Append('/');
            }

            builder.Append(component);
        }

        return builder.ToString();
    }

    /// <summary>
    /// An explicit host and port wins first, then the forest name of the named domain as looked up
    /// through Active Directory. With neither, the result is the bare root from MakeLdapPath with
    /// no components.
    /// </summary>
    public static string GetRootPath(string ldapPath)
    {
        var components = DirectoryPath.Parse(ldapPath);

        var hostAndPort = components.HostAndPort;
        if (!string.IsNullOrEmpty(hostAndPort))
        {
            return NamingHelper.MakeLdapPath(hostAndPort);
        }

        var domainName = components.DomainName;
        if (!string.IsNullOrEmpty(domainName))
        {
            // Both the domain and forest objects are disposed on return; only the forest's name is
            // kept.
            using var domain = System.DirectoryServices.ActiveDirectory.Domain.GetDomain(DirectoryHelper.CreateSystemDirectoryContext(System.DirectoryServices.ActiveDirectory.DirectoryContextType.Domain, domainName, null));
            using var forest = domain.Forest;

            return NamingHelper.MakeLdapPath(forest.Name);
        }

        return NamingHelper.MakeLdapPath([]);
    }

    #endregion

    #region Internal Methods

    internal static DirectoryPathComponentCollection GetPathComponentsFromDistinguishedName(string distinguishedName)
    {
        var result = new DirectoryPathComponentCollection();

        ParseComponents(result, distinguishedName);

        return result;
    }

    /// <summary>
    /// Scans one character at a time: text before '=' collects in name, text after it in
    /// designator, and a component is added at each separating comma. A backslash takes the next
    /// character literally, and an unescaped '=' is never stored. A lone trailing backslash returns
    /// false and leaves the components already added in place. Example: "CN=a,b,OU=x" yields
    /// ("CN","a,b") and ("OU","x"), because "b," is not followed by a designator but "OU=" is.
    /// </summary>
    internal static bool ParseComponents(DirectoryPathComponentCollection components, string value)
    {
        var name = string.Empty;
        var designator = string.Empty;
        var nameFinished = false;
        var done = false;

        for (int index = 0; index < value.Length; index++)
        {
            char ch = value[index];
            char? charToAdd = default;

            if (ch == EscapeIndicator)
            {
                index++;
                if (index < value.Length)
                {
                    charToAdd = value[index];
                }
                else
                {
                    // Invalid character.
                    return false;
                }
            }
            else if (ch == DesignatorValueSeparator)
            {
                nameFinished = true;
            }
            else if (ch == PathComponentSeparator)
            {
                done = true;

                if (index < value.Length - 1)
                {
                    // It's time to check the next set of characters to see if they are a designator or not.
                    // This is so the designator can still have a PathComponentSeparator set as part of
                    // its value, such as "ADsPath=LDAP://serverName/cn=user,cn=users,dc=MyDomain,dc=com",
                    // but the component doesn't end with it.

                    var restOfValue = value.Substring(index + 1);

                    bool isDesignator = false;
                    foreach (var prefix in _designatorPrefixes)
                    {
                        if (restOfValue.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        {
                            isDesignator = true;
                            break;
                        }
                    }

                    // The comma is not followed by a known designator, so it stays part of the
                    // current value.
                    if (!isDesignator)
                    {
                        done = false;
                        charToAdd = ch;
                    }
                }
            }
            else
            {
                charToAdd = ch;
            }

            if (charToAdd != null)
            {
                if (nameFinished)
                {
                    designator += charToAdd.Value.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    name += charToAdd.Value.ToString(CultureInfo.InvariantCulture);
                }
            }

            // A component ended by a comma is added even when its name or value is empty.
            if (done)
            {
                components.Add(name, designator);

                done = nameFinished = false;
                name = designator = string.Empty;
            }
        }

        // The last component has no trailing comma, so it is flushed here, but only when both name
        // and value are non-empty.
        if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(designator))
        {
            components.Add(name, designator);
        }

        return true;
    }

    /// <summary>
    /// A null value gives an empty string. Otherwise each character found in CharactersToEscape
    /// gets a backslash before it, so "a,b" becomes "a\,b".
    /// </summary>
    internal static string Escape(IEnumerable<char>? value)
    {
        if (value == null)
        {
            return string.Empty;
        }

        var result = value.Select(character =>
            (character, text: CharactersToEscape.Contains(character) ? @$"\{character}" : $"{character}"))
            .Select(static item => item.text);

        return string.Join(null, result);
    }

    #endregion
}
