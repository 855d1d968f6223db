// A stand-in replacement of System.DirectoryServices over LDAP for non-Windows machines:
// the schema, read from the server's subschema entry (attributeTypes and objectClasses, RFC 4512),
// with LDAP syntax OIDs mapped to ActiveDirectorySyntax.
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using P = System.DirectoryServices.Protocols;

namespace System.DirectoryServices.ActiveDirectory;

public enum ActiveDirectorySyntax
{
    CaseExactString = 0,
    CaseIgnoreString = 1,
    NumericString = 2,
    DirectoryString = 3,
    OctetString = 4,
    SecurityDescriptor = 5,
    Int = 6,
    Int64 = 7,
    Bool = 8,
    Oid = 9,
    GeneralizedTime = 10,
    UtcTime = 11,
    DN = 12,
    DNWithBinary = 13,
    DNWithString = 14,
    Enumeration = 15,
    IA5String = 16,
    PrintableString = 17,
    Sid = 18,
    AccessPointDN = 19,
    ORName = 20,
    PresentationAddress = 21,
    ReplicaLink = 22,
}

public enum SchemaClassType
{
    Type88 = 0,
    Structural = 1,
    Abstract = 2,
    Auxiliary = 3,
}

/// <summary>The schema of one server, read once per server and then shared. OBSOLETE definitions
/// are the defunct ones.</summary>
public class ActiveDirectorySchema : IDisposable
{
    private static readonly ConcurrentDictionary<string, ActiveDirectorySchema> Cache = new(StringComparer.OrdinalIgnoreCase);

    private readonly Dictionary<string, ActiveDirectorySchemaProperty> _properties = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, ActiveDirectorySchemaClass> _classes = new(StringComparer.OrdinalIgnoreCase);

    private ActiveDirectorySchema(P.LdapConnection connection)
    {
        string subschema = Ldap.ReadEntry(connection, "", "subschemaSubentry").GetValueOrDefault("subschemaSubentry")?.FirstOrDefault() ?? "cn=Subschema";
        var entry = Ldap.ReadEntry(connection, subschema, "attributeTypes", "objectClasses");
        var properties = (entry.GetValueOrDefault("attributeTypes") ?? []).Select(x => new ActiveDirectorySchemaProperty(Parse(x))).ToList();
        var classes = (entry.GetValueOrDefault("objectClasses") ?? []).Select(x => new ActiveDirectorySchemaClass(this, Parse(x))).ToList();
        foreach (var property in properties)
            foreach (var name in property.Names.Append(property.Oid))
                _properties.TryAdd(name, property);
        foreach (var item in classes)
            foreach (var name in item.Names.Append(item.Oid))
                _classes.TryAdd(name, item);
        foreach (var property in properties)
            property.ResolveSyntax(this);
    }

    public static ActiveDirectorySchema GetSchema(DirectoryContext context)
    {
        using var connection = Ldap.Connect(context.Name, context.UserName, context.Password);
        return Read(context.Name, connection);
    }

    internal static ActiveDirectorySchema Read(string server, P.LdapConnection connection)
        => Cache.GetOrAdd(server, _ => new ActiveDirectorySchema(connection));

    internal ActiveDirectorySchemaProperty? FindProperty(string name) => _properties.GetValueOrDefault(name);

    internal ActiveDirectorySchemaClass? FindClass(string name) => _classes.GetValueOrDefault(name);

    /// <summary>
    /// These methods return ReadOnlyCollection&lt;T&gt; in this stub; the .NET class returns its
    /// own read-only schema collection types instead.
    /// </summary>
    public ReadOnlyCollection<ActiveDirectorySchemaClass> FindAllClasses() => _classes.Values.Distinct().Where(x => !x.IsDefunct).ToList().AsReadOnly();

    public ReadOnlyCollection<ActiveDirectorySchemaClass> FindAllDefunctClasses() => _classes.Values.Distinct().Where(x => x.IsDefunct).ToList().AsReadOnly();

    public ReadOnlyCollection<ActiveDirectorySchemaProperty> FindAllProperties() => _properties.Values.Distinct().Where(x => !x.IsDefunct).ToList().AsReadOnly();

    public ReadOnlyCollection<ActiveDirectorySchemaProperty> FindAllDefunctProperties() => _properties.Values.Distinct().Where(x => x.IsDefunct).ToList().AsReadOnly();

    /// <summary>
    /// Empty in this stub, whereas the .NET class releases the directory entries it holds. This one
    /// holds no connection after construction.
    /// </summary>
    public void Dispose()
    {
    }

    /// <summary>( OID KEYWORD value KEYWORD ( value $ value ) FLAG ... ) as keyword → values; the
    /// OID goes under "OID", a flag such as SINGLE-VALUE has no values.</summary>
    private static Dictionary<string, List<string>> Parse(string description)
    {
        var tokens = Regex.Matches(description, @"'[^']*'|[()]|[^\s()'$]+").Select(x => x.Value).ToList();
        var result = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase) { ["OID"] = [tokens[1]] };
        for (int i = 2; i < tokens.Count && tokens[i] != ")"; i++)
        {
            var values = result[tokens[i]] = [];
            if (tokens[i] is not ("NAME" or "DESC" or "SUP" or "EQUALITY" or "ORDERING" or "SUBSTR" or "SYNTAX" or "USAGE" or "MUST" or "MAY") && !tokens[i].StartsWith("X-", StringComparison.Ordinal))
                continue;
            if (tokens[++i] == "(")
                while (tokens[++i] != ")")
                    values.Add(tokens[i].Trim('\''));
            else
                values.Add(tokens[i].Trim('\''));
        }
        return result;
    }
}

/// <summary>An attribute type. The directory has no schema GUIDs, so SchemaGuid is empty; RangeUpper
/// is the syntax's length bound, as in SYNTAX 1.3.6.1.4.1.1466.115.121.1.15{64}.</summary>
public class ActiveDirectorySchemaProperty
{
    private readonly Dictionary<string, List<string>> _definition;

    internal ActiveDirectorySchemaProperty(Dictionary<string, List<string>> definition)
    {
        _definition = definition;
        Oid = definition["OID"][0];
        Names = definition.GetValueOrDefault("NAME") ?? [];
    }

    internal List<string> Names { get; }

    public string Name => Names.FirstOrDefault() ?? Oid;

    public string Oid { get; }

    public string CommonName => Name;

    public string? Description => _definition.GetValueOrDefault("DESC")?.FirstOrDefault();

    public bool IsDefunct => _definition.ContainsKey("OBSOLETE");

    public bool IsSingleValued => _definition.ContainsKey("SINGLE-VALUE");

    /// <summary>
    /// Always null in this stub, whereas the .NET class reads the attribute's lower range bound
    /// from the schema.
    /// </summary>
    public int? RangeLower => null;

    public int? RangeUpper { get; private set; }

    public Guid SchemaGuid => Guid.Empty;

    public ActiveDirectorySyntax Syntax { get; private set; } = ActiveDirectorySyntax.DirectoryString;

    /// <summary>The ordering rule the sort control names: the attribute's (or its superior's), else
    /// the one that fits its syntax, since a server sorts only by an ordering rule.</summary>
    internal string? OrderingRule { get; private set; }

    /// <summary>The syntax and ordering rule are the attribute's own or, without them, its superior's.</summary>
    internal void ResolveSyntax(ActiveDirectorySchema schema)
    {
        if (Inherited(schema, "SYNTAX") is { } syntax)
        {
            var match = Regex.Match(syntax, @"^([0-9.]+)(?:\{(\d+)\})?$");
            Syntax = MapSyntax(match.Groups[1].Value);
            RangeUpper = match.Groups[2].Success ? int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) : null;
        }
        OrderingRule = Inherited(schema, "ORDERING") ?? Syntax switch
        {
            ActiveDirectorySyntax.Int or ActiveDirectorySyntax.Int64 => "integerOrderingMatch",
            ActiveDirectorySyntax.GeneralizedTime => "generalizedTimeOrderingMatch",
            ActiveDirectorySyntax.NumericString => "numericStringOrderingMatch",
            ActiveDirectorySyntax.OctetString => "octetStringOrderingMatch",
            _ => "caseIgnoreOrderingMatch",
        };
    }

    private string? Inherited(ActiveDirectorySchema schema, string keyword)
    {
        var property = this;
        for (int depth = 0; property != null && depth < 32; depth++)
        {
            if (property._definition.GetValueOrDefault(keyword) is [var value, ..])
                return value;
            property = property._definition.GetValueOrDefault("SUP") is [var sup, ..] ? schema.FindProperty(sup) : null;
        }
        return null;
    }

    private static ActiveDirectorySyntax MapSyntax(string oid) => oid switch
    {
        "1.3.6.1.4.1.1466.115.121.1.7" => ActiveDirectorySyntax.Bool,
        "1.3.6.1.4.1.1466.115.121.1.11" or "1.3.6.1.4.1.1466.115.121.1.44" => ActiveDirectorySyntax.PrintableString,
        "1.3.6.1.4.1.1466.115.121.1.12" => ActiveDirectorySyntax.DN,
        "1.3.6.1.4.1.1466.115.121.1.24" => ActiveDirectorySyntax.GeneralizedTime,
        "1.3.6.1.4.1.1466.115.121.1.26" => ActiveDirectorySyntax.IA5String,
        "1.3.6.1.4.1.1466.115.121.1.27" => ActiveDirectorySyntax.Int,
        "1.3.6.1.4.1.1466.115.121.1.36" => ActiveDirectorySyntax.NumericString,
        "1.3.6.1.4.1.1466.115.121.1.38" => ActiveDirectorySyntax.Oid,
        "1.3.6.1.4.1.1466.115.121.1.53" => ActiveDirectorySyntax.UtcTime,
        "1.3.6.1.4.1.1466.115.121.1.5" or "1.3.6.1.4.1.1466.115.121.1.8" or "1.3.6.1.4.1.1466.115.121.1.9" or "1.3.6.1.4.1.1466.115.121.1.10"
            or "1.3.6.1.4.1.1466.115.121.1.23" or "1.3.6.1.4.1.1466.115.121.1.28" or "1.3.6.1.4.1.1466.115.121.1.40"
            or "1.3.6.1.4.1.1466.115.121.1.49" => ActiveDirectorySyntax.OctetString,
        "1.2.840.113556.1.4.903" => ActiveDirectorySyntax.DNWithBinary,
        "1.2.840.113556.1.4.904" => ActiveDirectorySyntax.DNWithString,
        "1.2.840.113556.1.4.905" => ActiveDirectorySyntax.CaseIgnoreString,
        "1.2.840.113556.1.4.906" => ActiveDirectorySyntax.Int64,
        "1.2.840.113556.1.4.907" => ActiveDirectorySyntax.SecurityDescriptor,
        _ => ActiveDirectorySyntax.DirectoryString,
    };
}

/// <summary>An object class. Its mandatory and optional properties include those of its superior
/// classes; SubClassOf is its first superior.</summary>
public class ActiveDirectorySchemaClass
{
    private readonly ActiveDirectorySchema _schema;
    private readonly Dictionary<string, List<string>> _definition;

    internal ActiveDirectorySchemaClass(ActiveDirectorySchema schema, Dictionary<string, List<string>> definition)
    {
        _schema = schema;
        _definition = definition;
        Oid = definition["OID"][0];
        Names = definition.GetValueOrDefault("NAME") ?? [];
    }

    internal List<string> Names { get; }

    public string Name => Names.FirstOrDefault() ?? Oid;

    public string Oid { get; }

    public string CommonName => Name;

    public string? Description => _definition.GetValueOrDefault("DESC")?.FirstOrDefault();

    public bool IsDefunct => _definition.ContainsKey("OBSOLETE");

    public Guid SchemaGuid => Guid.Empty;

    public ActiveDirectorySchemaClass? SubClassOf => _definition.GetValueOrDefault("SUP") is [var sup, ..] ? _schema.FindClass(sup) : null;

    /// <summary>
    /// Never Type88 in this stub, whereas the .NET class returns Type88 for a class of category 0.
    /// </summary>
    public SchemaClassType Type
        => _definition.ContainsKey("ABSTRACT") ? SchemaClassType.Abstract
        : _definition.ContainsKey("AUXILIARY") ? SchemaClassType.Auxiliary
        : SchemaClassType.Structural;

    public ReadOnlyCollection<ActiveDirectorySchemaProperty> MandatoryProperties => Collect("MUST");

    public ReadOnlyCollection<ActiveDirectorySchemaProperty> OptionalProperties => Collect("MAY");

    private ReadOnlyCollection<ActiveDirectorySchemaProperty> Collect(string keyword)
    {
        var result = new List<ActiveDirectorySchemaProperty>();
        var seen = new HashSet<ActiveDirectorySchemaClass>();
        var pending = new Stack<ActiveDirectorySchemaClass>([this]);
        while (pending.TryPop(out var item))
        {
            if (!seen.Add(item))
                continue;
            foreach (var name in item._definition.GetValueOrDefault(keyword) ?? [])
                if (_schema.FindProperty(name) is { } property && !result.Contains(property))
                    result.Add(property);
            foreach (var sup in item._definition.GetValueOrDefault("SUP") ?? [])
                if (_schema.FindClass(sup) is { } superior)
                    pending.Push(superior);
        }
        return result.AsReadOnly();
    }
}
