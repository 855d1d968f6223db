// A stand-in replacement of System.DirectoryServices over LDAP for non-Windows machines:
// paths, binding, errors and values typed by attribute syntax, shared by the stand-in's classes.
using System.DirectoryServices.ActiveDirectory;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using P = System.DirectoryServices.Protocols;

namespace System.DirectoryServices;

internal static class Ldap
{
    private static readonly string[] TimeFormats = ["yyyyMMddHHmmss'Z'", "yyyyMMddHHmmss.FFFFFFF'Z'", "yyyyMMddHHmmss,FFFFFFF'Z'", "yyyyMMddHHmm'Z'", "yyyyMMddHH'Z'"];

    /// <summary>Splits <c>LDAP://host[:port]/DN</c> into prefix, server and DN. A path without a
    /// host takes its server from the DN's DC components, as serverless binding finds the domain.</summary>
    public static (string Prefix, string Server, string Dn) ParsePath(string path)
    {
        const string scheme = "LDAP://";
        if (!path.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
            throw new COMException("Unknown error (0x80005000)", unchecked((int)0x80005000));
        string rest = path[scheme.Length..], server = "", dn = rest;
        int slash = rest.IndexOf('/');
        if (slash >= 0 && !rest[..slash].Contains('='))
            (server, dn) = (rest[..slash], rest[(slash + 1)..]);
        else if (!rest.Contains('=') && !rest.Equals("RootDSE", StringComparison.OrdinalIgnoreCase))
            (server, dn) = (rest, "");
        string prefix = path[..scheme.Length] + (server.Length > 0 ? server + "/" : "");
        dn = dn.Replace("\\/", "/");
        if (dn.Equals("RootDSE", StringComparison.OrdinalIgnoreCase))
            dn = "";
        if (server.Length == 0)
            server = DomainName(dn);
        return (prefix, server, dn);
    }

    public static string MakePath(string prefix, string dn) => prefix + dn.Replace("/", "\\/");

    /// <summary>DC=example,DC=com gives example.com.</summary>
    public static string DomainName(string dn)
        => string.Join(".", SplitDn(dn).Select(Rdn).Where(x => x.Type.Equals("DC", StringComparison.OrdinalIgnoreCase)).Select(x => x.Value));

    /// <summary>The DN's components, split at commas that are not escaped.</summary>
    public static List<string> SplitDn(string dn)
    {
        var parts = new List<string>();
        int start = 0;
        for (int i = 0; i < dn.Length; i++)
        {
            if (dn[i] == '\\') i++;
            else if (dn[i] == ',') { parts.Add(dn[start..i].Trim()); start = i + 1; }
        }
        if (dn.Trim().Length > 0) parts.Add(dn[start..].Trim());
        return parts;
    }

    /// <summary>CN=Smith\, John gives (CN, "Smith, John").</summary>
    public static (string Type, string Value) Rdn(string rdn)
    {
        int eq = rdn.IndexOf('=');
        var value = new StringBuilder();
        for (int i = eq + 1; i < rdn.Length; i++)
        {
            if (rdn[i] == '\\' && i + 1 < rdn.Length)
            {
                i++;
                if (i + 1 < rdn.Length && Uri.IsHexDigit(rdn[i]) && Uri.IsHexDigit(rdn[i + 1]))
                    value.Append((char)Convert.ToByte(rdn.Substring(i++, 2), 16));
                else
                    value.Append(rdn[i]);
            }
            else value.Append(rdn[i]);
        }
        return (rdn[..Math.Max(eq, 0)].Trim(), value.ToString().Trim());
    }

    /// <summary>Opens a connection to host[:port] (389 by default); a user name binds simply
    /// with its password, no user binds anonymously.</summary>
    public static P.LdapConnection Connect(string server, string? userName, string? password)
    {
        int colon = server.LastIndexOf(':');
        var identifier = colon > 0
            ? new P.LdapDirectoryIdentifier(server[..colon], int.Parse(server[(colon + 1)..], CultureInfo.InvariantCulture))
            : new P.LdapDirectoryIdentifier(server, 389);
        bool anonymous = string.IsNullOrEmpty(userName);
        var connection = new P.LdapConnection(identifier, anonymous ? null : new NetworkCredential(userName, password),
            anonymous ? P.AuthType.Anonymous : P.AuthType.Basic);
        connection.SessionOptions.ProtocolVersion = 3;
        connection.SessionOptions.ReferralChasing = P.ReferralChasingOptions.None;
        try
        {
            Run(() => { connection.Bind(); return 0; });
        }
        catch
        {
            connection.Dispose();
            throw;
        }
        return connection;
    }

    /// <summary>The entry at the DN, read with a base search, with its values as text.</summary>
    public static Dictionary<string, string[]> ReadEntry(P.LdapConnection connection, string dn, params string[] attributes)
    {
        var request = new P.SearchRequest(dn, "(objectClass=*)", P.SearchScope.Base, attributes);
        var response = Run(() => (P.SearchResponse)connection.SendRequest(request));
        var result = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        foreach (P.SearchResultEntry entry in response.Entries)
            foreach (P.DirectoryAttribute attribute in entry.Attributes.Values)
                result[attribute.Name] = (string[])attribute.GetValues(typeof(string));
        return result;
    }

    /// <summary>Runs an LDAP operation, turning its failure into the COMException ADSI raises.</summary>
    public static T Run<T>(Func<T> operation)
    {
        try
        {
            return operation();
        }
        catch (P.DirectoryOperationException ex)
        {
            throw Error((int)ex.Response.ResultCode, ex.Message);
        }
        catch (P.LdapException ex)
        {
            throw Error(ex.ErrorCode, ex.Message + " " + ex.ServerErrorMessage);
        }
    }

    private static COMException Error(int resultCode, string message)
    {
        int hresult = resultCode switch
        {
            32 => unchecked((int)0x80072030), // no such object
            49 => unchecked((int)0x8007052E), // invalid credentials
            66 => unchecked((int)0x80072015), // not allowed on non-leaf
            68 => unchecked((int)0x80071392), // already exists
            81 => unchecked((int)0x8007203A), // server down
            _ => unchecked((int)0x80004005),
        };
        return new COMException(message.Trim() + " (LDAP result " + resultCode + ")", hresult);
    }

    /// <summary>Every value of the entry's attributes, typed by the attribute's syntax in the
    /// server's schema.</summary>
    public static IEnumerable<(string Name, object[] Values)> ReadAttributes(P.SearchResultEntry entry, ActiveDirectorySchema schema)
    {
        foreach (P.DirectoryAttribute attribute in entry.Attributes.Values)
        {
            // Options such as userCertificate;binary do not change the attribute's syntax.
            var syntax = schema.FindProperty(attribute.Name.Split(';')[0])?.Syntax ?? ActiveDirectorySyntax.DirectoryString;
            yield return (attribute.Name, attribute.GetValues(typeof(byte[])).Select(x => FromLdap((byte[])x, syntax)).ToArray());
        }
    }

    private static object FromLdap(byte[] raw, ActiveDirectorySyntax syntax)
    {
        if (syntax is ActiveDirectorySyntax.OctetString or ActiveDirectorySyntax.SecurityDescriptor or ActiveDirectorySyntax.ReplicaLink or ActiveDirectorySyntax.Sid)
            return raw;
        string text = Encoding.UTF8.GetString(raw);
        var culture = CultureInfo.InvariantCulture;
        switch (syntax)
        {
            case ActiveDirectorySyntax.Int or ActiveDirectorySyntax.Enumeration when int.TryParse(text, NumberStyles.Integer, culture, out int i):
                return i;
            case ActiveDirectorySyntax.Int or ActiveDirectorySyntax.Enumeration or ActiveDirectorySyntax.Int64 when long.TryParse(text, NumberStyles.Integer, culture, out long l):
                return l;
            case ActiveDirectorySyntax.Bool when text is "TRUE" or "FALSE":
                return text == "TRUE";
            case ActiveDirectorySyntax.GeneralizedTime when DateTime.TryParseExact(text, TimeFormats, culture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var time):
                return time;
            case ActiveDirectorySyntax.UtcTime when DateTime.TryParseExact(text, ["yyMMddHHmmss'Z'", "yyMMddHHmm'Z'"], culture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var time):
                return time;
            default:
                return text;
        }
    }

    /// <summary>The LDAP form of a value: byte[] as it is, bool as TRUE/FALSE, DateTime as
    /// GeneralizedTime in UTC, anything else as invariant text.</summary>
    public static object ToLdap(object value) => value switch
    {
        byte[] bytes => bytes,
        bool b => b ? "TRUE" : "FALSE",
        DateTime time => time.ToUniversalTime().ToString("yyyyMMddHHmmss.FFFFFFF'Z'", CultureInfo.InvariantCulture),
        _ => Convert.ToString(value, CultureInfo.InvariantCulture) ?? "",
    };

    public static T Fill<T>(T attribute, string name, IEnumerable<object> values) where T : P.DirectoryAttribute
    {
        attribute.Name = name;
        foreach (var value in values.Select(ToLdap))
        {
            if (value is byte[] bytes) attribute.Add(bytes);
            else attribute.Add((string)value);
        }
        return attribute;
    }
}
