/*
 * Holds a directory path as scheme, host, port, local path and an ordered list of name components,
 * and rebuilds LDAP-style strings from those parts through MakePath. TryParse reads either an
 * absolute URI or a bare distinguished name, which may carry a scheme prefix. Equality and hashing
 * look only at the distinguished name and ignore letter case, so paths to different hosts with the
 * same components compare equal.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal class DirectoryPath
{
    private const string LdapUriScheme = "ldap";
    private const string SchemeDelimiter = "://";

    private readonly DirectoryPathComponentCollection _components = new DirectoryPathComponentCollection();

    public DirectoryPath()
    {
    }

    /// <summary>
    /// Copies only the components and shares the same component instances; Scheme, Host, Port and
    /// LocalPath stay unset.
    /// </summary>
    public DirectoryPath(DirectoryPath path)
    {
        if (path != null)
        {
            foreach (var item in path.Components)
            {
                Components.Add(item);
            }
        }
    }

    public DirectoryPath(IEnumerable<DirectoryPathComponent> items)
    {
        if (items != null)
        {
            foreach (var item in items)
            {
                Components.Add(item);
            }
        }
    }

    public DirectoryPath(string designator, string value)
    {
        Components.Add(designator, value);
    }

    /// <summary>
    /// Null and empty values are skipped, so ('DC', ['example', '', 'com']) adds two DC components.
    /// </summary>
    public DirectoryPath(string designator, IEnumerable<string> values)
    {
        foreach (var value in values.Where(x => !string.IsNullOrEmpty(x)))
        {
            Components.Add(designator, value);
        }
    }

    public string Scheme { get; private set; }
    public string Host { get; private set; }
    public string LocalPath { get; private set; }
    public int Port { get; private set; }

    public DirectoryPathComponentCollection Components => _components;

    public string LdapPath => MakePath(!string.IsNullOrEmpty(Scheme) ? Scheme : LdapUriScheme, Host, Port, LocalPath, _components);

    public string DistinguishedName
    {
        get
        {
            if (_components.Count > 0)
            {
                return _components.ToString();
            }
            return string.Empty;
        }
    }

    public string HostAndPort
    {
        get
        {
            if (string.IsNullOrEmpty(Host))
            {
                return null;
            }
            return MakePath(null, Host, Port, null, null);
        }
    }

    /// <summary>
    /// Joins the values of the DC components in order: DC=example,DC=com gives 'example.com', and a
    /// path with no DC components gives an empty string.
    /// </summary>
    public string DomainName
    {
        get
        {
            var components = Components.GetComponents("DC").Select(x => x.Value).ToArray();
            return string.Join(".", components);
        }
    }

    public string DomainPath
    {
        get
        {
            var components = Components.GetComponents("DC");
            if (components.Length > 0)
            {
                return MakePath(!string.IsNullOrEmpty(Scheme) ? Scheme : LdapUriScheme, null, 0, null, components);
            }
            return null;
        }
    }

    public override bool Equals(object obj)
    {
        if (obj is DirectoryPath other)
        {
            return string.Equals(DistinguishedName, other.DistinguishedName, System.StringComparison.InvariantCultureIgnoreCase);
        }
        return false;
    }

    /// <summary>
    /// Lower-casing the name keeps the hash in line with the case-insensitive Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return DistinguishedName.ToLowerInvariant().GetHashCode();
    }

    public override string ToString()
    {
        return DistinguishedName;
    }

    public static DirectoryPath Parse(string value)
    {
        if (!TryParse(value, out var result) || result == null)
        {
            throw new System.FormatException("Invalid path: " + value);
        }
        return result;
    }

    /// <summary>
    /// Null or empty input succeeds with scheme 'ldap', an empty host and local path, port 0 and no
    /// components.
    /// </summary>
    public static bool TryParse(string value, out DirectoryPath path)
    {
        string scheme = LdapUriScheme;
        string host = string.Empty;
        var port = 0;
        string localPath = string.Empty;
        var components = new DirectoryPathComponentCollection();

        if (!string.IsNullOrEmpty(value))
        {
            // Attempt to parse the directory path as a URI.
            if (System.Uri.TryCreate(value, System.UriKind.RelativeOrAbsolute, out var uri) && uri.IsAbsoluteUri)
            {
                scheme = uri.Scheme;
                host = uri.Host;
                // Port stays 0 when the URI uses its scheme's default port, so MakePath then
                // leaves the port out.
                port = uri.IsDefaultPort ? 0 : uri.Port;

                // 'localhost' is replaced by the host name DNS returns for it, and in that case
                // the port is kept even when it is the default.
                if (string.Equals(host, "localhost", System.StringComparison.OrdinalIgnoreCase))
                {
                    host = System.Net.Dns.GetHostEntry("localhost").HostName;
                    port = uri.Port;
                }

                string[] segments = uri.Segments.Select(System.Uri.UnescapeDataString).Where(x => x != "/").ToArray();
                localPath = string.Concat(segments).Trim('/');
                if (segments.Length > 0)
                {
                    string value1 = segments[segments.Length - 1].Trim('/');
                    if (!string.IsNullOrEmpty(value1) && NamingHelper.ParseComponents(components, value1) && components.Count > 0)
                    {
                        localPath = string.Concat(segments.Take(segments.Length - 1)).Trim('/');
                    }
                }
            }
            else
            {
                // Some DNs include the scheme, so we need to extract it here.
                // E.g. LDAP://DC=fabrikam,DC=com
                int num = value.IndexOf(SchemeDelimiter, System.StringComparison.Ordinal);
                // The scheme is split off and lower-cased, and the rest must parse as components,
                // or else TryParse returns false with a null path.
                if (num >= 0)
                {
                    scheme = value.Substring(0, num).ToLowerInvariant();
                    value = value.Substring(num + SchemeDelimiter.Length);
                }

                if (!NamingHelper.ParseComponents(components, value))
                {
                    path = null;
                    return false;
                }
            }
        }

        path = new DirectoryPath(components)
        {
            Scheme = scheme,
            Host = host,
            Port = port,
            LocalPath = localPath,
        };

        return true;
    }

    private static string MakePath(string scheme, string host, int port, string localPath, IEnumerable<DirectoryPathComponent> components)
    {
        var builder = new StringBuilder();

        if (!string.IsNullOrEmpty(scheme))
        {
            builder.Append(scheme).Append(SchemeDelimiter);
        }

        bool hasHost = !string.IsNullOrEmpty(host);

        if (hasHost)
        {
            builder.Append(host);
            if (port > 0)
            {
                builder.Append(':').Append(port.ToString(CultureInfo.InvariantCulture));
            }

            if (!string.IsNullOrEmpty(localPath))
            {
                builder.Append('/').Append(localPath);
            }
        }

        if (components != null)
        {
            // Wrapping the components in a new collection skips null entries and reuses its
            // comma-joined formatting.
            string path = new DirectoryPathComponentCollection(components).ToString();
            if (!string.IsNullOrEmpty(path))
            {
                if (hasHost)
                {
                    builder.Append('/');
                }
                builder.Append(path);
            }
        }

        return builder.ToString();
    }
}
