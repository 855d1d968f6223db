// A stand-in replacement of System.DirectoryServices over LDAP for non-Windows machines:
// DirectoryEntry and its property and child collections, reading and writing through LdapConnection.
using System.Collections;
using System.DirectoryServices.ActiveDirectory;
using P = System.DirectoryServices.Protocols;

namespace System.DirectoryServices;

/// <summary>One directory entry at <c>LDAP://host:port/DN</c>. Its properties are read from the
/// server on first use; CommitChanges adds a new entry (from Children.Add) or writes the changed
/// properties of an existing one.</summary>
public class DirectoryEntry : IDisposable
{
    private readonly string? _userName;
    private readonly string? _password;
    private readonly string _prefix;
    private P.LdapConnection? _connection;
    private PropertyCollection? _properties;
    private string? _newClassName;

    public DirectoryEntry(string path)
        : this(path, null, null, AuthenticationTypes.Secure)
    {
    }

    public DirectoryEntry(string path, string? username, string? password, AuthenticationTypes authenticationType)
    {
        Path = path;
        (_prefix, Server, Dn) = Ldap.ParsePath(path);
        _userName = username;
        _password = password;
    }

    public string Path { get; }

    internal string Server { get; }

    internal string Dn { get; }

    internal P.LdapConnection Connection => _connection ??= Ldap.Connect(Server, _userName, _password);

    internal ActiveDirectorySchema Schema => ActiveDirectorySchema.Read(Server, Connection);

    public PropertyCollection Properties => _properties ??= _newClassName != null ? new PropertyCollection() : Load();

    public DirectoryEntries Children => new(this);

    /// <summary>The relative name, such as CN=bob.</summary>
    public string Name => Ldap.SplitDn(Dn).FirstOrDefault() ?? "";

    /// <summary>The entry's structural class (the last objectClass where the server names none).</summary>
    public string? SchemaClassName => _newClassName
        ?? (Properties["structuralObjectClass"].Cast<object>().FirstOrDefault() ?? Properties["objectClass"].Cast<object>().LastOrDefault()) as string;

    public DirectoryEntry Parent => new(Ldap.MakePath(_prefix, string.Join(",", Ldap.SplitDn(Dn).Skip(1))), _userName, _password, AuthenticationTypes.Secure);

    /// <summary>The server's subschema entry that holds this entry's schema.</summary>
    public DirectoryEntry SchemaEntry => new(Ldap.MakePath(_prefix, (string)Properties["subschemaSubentry"].Cast<object>().First()), _userName, _password, AuthenticationTypes.Secure);

    /// <summary>Reads the entry's properties again; fails when the entry does not exist.</summary>
    public void RefreshCache() => _properties = Load();

    internal DirectoryEntry CreateChild(string name, string schemaClassName)
        => new(Ldap.MakePath(_prefix, Dn.Length > 0 ? name + "," + Dn : name), _userName, _password, AuthenticationTypes.Secure) { _newClassName = schemaClassName };

    internal string ChildPath(string dn) => Ldap.MakePath(_prefix, dn);

    private PropertyCollection Load()
    {
        var request = new P.SearchRequest(Dn, "(objectClass=*)", P.SearchScope.Base, "*", "+");
        var response = Ldap.Run(() => (P.SearchResponse)Connection.SendRequest(request));
        var properties = new PropertyCollection();
        foreach (P.SearchResultEntry entry in response.Entries)
            foreach (var (name, values) in Ldap.ReadAttributes(entry, Schema))
                properties.Set(name, values);
        return properties;
    }

    public void CommitChanges()
    {
        var changed = _properties?.Changed.ToList() ?? [];
        if (_newClassName != null)
        {
            var request = new P.AddRequest(Dn);
            if (!changed.Any(x => x.PropertyName.Equals("objectClass", StringComparison.OrdinalIgnoreCase)))
                request.Attributes.Add(Ldap.Fill(new P.DirectoryAttribute(), "objectClass", [_newClassName]));
            // The naming attribute's value is added as ADSI does when the caller did not set it.
            var (rdnType, rdnValue) = Ldap.Rdn(Name);
            if (!changed.Any(x => x.PropertyName.Equals(rdnType, StringComparison.OrdinalIgnoreCase) && x.Count > 0))
                request.Attributes.Add(Ldap.Fill(new P.DirectoryAttribute(), rdnType, [rdnValue]));
            foreach (var property in changed.Where(x => x.Count > 0))
                request.Attributes.Add(Ldap.Fill(new P.DirectoryAttribute(), property.PropertyName, property.Cast<object>()));
            Ldap.Run(() => Connection.SendRequest(request));
            _newClassName = null;
        }
        else if (changed.Count > 0)
        {
            var request = new P.ModifyRequest(Dn);
            foreach (var property in changed)
            {
                var modification = new P.DirectoryAttributeModification { Operation = P.DirectoryAttributeOperation.Replace };
                request.Modifications.Add(Ldap.Fill(modification, property.PropertyName, property.Cast<object>()));
            }
            Ldap.Run(() => Connection.SendRequest(request));
        }
        changed.ForEach(x => x.Changed = false);
    }

    /// <summary>Deletes this entry and everything under it, the children first.</summary>
    public void DeleteTree() => DeleteTree(Dn);

    private void DeleteTree(string dn)
    {
        var request = new P.SearchRequest(dn, "(objectClass=*)", P.SearchScope.OneLevel, "1.1");
        var response = Ldap.Run(() => (P.SearchResponse)Connection.SendRequest(request));
        foreach (P.SearchResultEntry child in response.Entries)
            DeleteTree(child.DistinguishedName);
        Delete(dn);
    }

    internal void Delete(string dn) => Ldap.Run(() => Connection.SendRequest(new P.DeleteRequest(dn)));

    public void Dispose()
    {
        _connection?.Dispose();
        _connection = null;
    }
}

/// <summary>The children of an entry: Add makes a new entry that CommitChanges creates.</summary>
public class DirectoryEntries
{
    private readonly DirectoryEntry _parent;

    internal DirectoryEntries(DirectoryEntry parent) => _parent = parent;

    public DirectoryEntry Add(string name, string schemaClassName) => _parent.CreateChild(name, schemaClassName);

    /// <summary>Deletes a leaf child; a child with children of its own fails as on ADSI.</summary>
    public void Remove(DirectoryEntry entry) => _parent.Delete(entry.Dn);
}

/// <summary>An entry's properties by name, ignoring case; a missing name gives an empty collection.</summary>
public class PropertyCollection
{
    private readonly Dictionary<string, PropertyValueCollection> _values = new(StringComparer.OrdinalIgnoreCase);

    internal PropertyCollection()
    {
    }

    public PropertyValueCollection this[string propertyName]
    {
        get
        {
            if (!_values.TryGetValue(propertyName, out var values))
                _values.Add(propertyName, values = new PropertyValueCollection(propertyName));
            return values;
        }
    }

    internal IEnumerable<PropertyValueCollection> Changed => _values.Values.Where(x => x.Changed);

    internal void Set(string name, object[] values) => this[name].Load(values);
}

/// <summary>The values of one property; a change marks the property to be written by CommitChanges.</summary>
public class PropertyValueCollection : CollectionBase
{
    internal PropertyValueCollection(string propertyName) => PropertyName = propertyName;

    internal string PropertyName { get; }

    internal bool Changed { get; set; }

    public int Add(object value) => List.Add(value);

    public bool Contains(object value) => List.Contains(value);

    internal void Load(object[] values) => InnerList.AddRange(values);

    protected override void OnInsertComplete(int index, object? value) => Changed = true;

    protected override void OnRemoveComplete(int index, object? value) => Changed = true;

    protected override void OnSetComplete(int index, object? oldValue, object? newValue) => Changed = true;

    protected override void OnClearComplete() => Changed = true;
}
