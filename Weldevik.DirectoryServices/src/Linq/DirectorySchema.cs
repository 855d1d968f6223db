/*
 * Keeps one schema object per directory context key in a static cache and loads the Active
 * Directory class and property lists lazily on first use. Each list includes defunct entries and
 * is sorted by name. When no system directory context can be obtained, both lists are empty. Name
 * lookups go through case-insensitive dictionaries that cache each answer, and the class and
 * property objects built here keep a reference back to this schema to resolve base classes and
 * property names.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices.ActiveDirectory;
using Weldevik.DirectoryServices.Internal.Utils;

namespace Weldevik.DirectoryServices.Linq;

public class DirectorySchema
{
    #region Static Members

    /// <summary>
    /// This cache is shared by all contexts and keyed by context.GetKey(); this class never removes
    /// entries from it.
    /// </summary>
    static readonly ConcurrentDictionary<string, DirectorySchema> _schemas = new();

    #endregion

    #region Fields

    readonly DirectoryContext _context;
    readonly Lazy<DirectorySchemaClass[]> _allClasses;
    readonly Lazy<DirectorySchemaProperty[]> _allProperties;
    /// <summary>
    /// Dictionary keys compare case-insensitively in the current culture, while the lookup scan
    /// itself uses the invariant culture.
    /// </summary>
    readonly ConcurrentDictionary<string, DirectorySchemaClass> _schemaClasses = new(StringComparer.CurrentCultureIgnoreCase);
    readonly ConcurrentDictionary<string, DirectorySchemaProperty> _schemaProperties = new(StringComparer.CurrentCultureIgnoreCase);

    #endregion

    #region Constructors

    /// <summary>
    /// The constructor is private, so instances come only from GetSchema and are shared per context
    /// key.
    /// </summary>
    DirectorySchema(DirectoryContext context)
    {
        _context = context;
        _allClasses = new(GetAllClasses);
        _allProperties = new(GetAllProperties);
    }

    #endregion

    #region Public Properties

    public DirectorySchemaClass[] AllClasses => _allClasses.Value;
    public DirectorySchemaProperty[] AllProperties => _allProperties.Value;

    #endregion

    #region Internal Static Methods

    /// <summary>
    /// Under contention GetOrAdd may run the factory more than once, but only one instance is
    /// stored and returned for a key. The constructor is cheap because all loading is lazy.
    /// </summary>
    internal static DirectorySchema GetSchema(DirectoryContext context)
    {
        var key = context.GetKey();
        return _schemas.GetOrAdd(key, _ => new(context));
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// The first lookup of any name loads all classes. A miss is stored as null, so a class added
    /// to the directory later is not seen by this instance.
    /// </summary>
    internal DirectorySchemaClass? GetSchemaClass(string ldapDisplayName)
        => _schemaClasses.GetOrAdd(ldapDisplayName, GetSchemaClassCore);

    internal DirectorySchemaProperty? GetSchemaProperty(string ldapDisplayName)
        => _schemaProperties.GetOrAdd(ldapDisplayName, GetSchemaPropertyCore);

    internal bool ExistsSchemaClass(string ldapDisplayName)
        => GetSchemaClass(ldapDisplayName) != null;

    internal bool ExistsSchemaProperty(string ldapDisplayName)
        => GetSchemaProperty(ldapDisplayName) != null;

    #endregion

    #region Private Methods

    /// <summary>
    /// Returns an empty array without touching the directory when ObjectCache gives no context.
    /// Otherwise it reads active and then defunct classes and disposes the schema handle
    /// afterwards.
    /// </summary>
    DirectorySchemaClass[] GetAllClasses()
    {
        var result = new List<DirectorySchemaClass>();

        var context = ObjectCache.GetSystemDirectoryContext(_context);
        if (context == null)
        {
            return [];
        }

        using var schema = ActiveDirectorySchema.GetSchema(context);

        foreach (ActiveDirectorySchemaClass item in schema.FindAllClasses())
        {
            result.Add(Convert(item));
        }

        foreach (ActiveDirectorySchemaClass item in schema.FindAllDefunctClasses())
        {
            result.Add(Convert(item));
        }

        // OrderBy uses the default string comparer, which is culture-sensitive.
        return result.OrderBy(x => x.Name).ToArray();
    }

    DirectorySchemaProperty[] GetAllProperties()
    {
        var result = new List<DirectorySchemaProperty>();

        var context = ObjectCache.GetSystemDirectoryContext(_context);
        if (context == null)
        {
            return [];
        }

        using var schema = ActiveDirectorySchema.GetSchema(context);

        foreach (ActiveDirectorySchemaProperty item in schema.FindAllProperties())
        {
            result.Add(Convert(item));
        }

        foreach (ActiveDirectorySchemaProperty item in schema.FindAllDefunctProperties())
        {
            result.Add(Convert(item));
        }

        return result.OrderBy(x => x.Name).ToArray();
    }

    DirectorySchemaClass? GetSchemaClassCore(string ldapDisplayName)
        => _allClasses.Value.FirstOrDefault(x => string.Equals(x.Name, ldapDisplayName, StringComparison.InvariantCultureIgnoreCase));

    DirectorySchemaProperty? GetSchemaPropertyCore(string ldapDisplayName)
        => _allProperties.Value.FirstOrDefault(x => string.Equals(x.Name, ldapDisplayName, StringComparison.InvariantCultureIgnoreCase));

    /// <summary>
    /// Copies the managed schema entry into a detached object. The base class is stored only by
    /// name in SubClassOf, and the mandatory and optional properties only as name arrays; these are
    /// resolved later against this schema.
    /// </summary>
    DirectorySchemaClass Convert(ActiveDirectorySchemaClass item)
        => new(this)
        {
            SchemaId = item.SchemaGuid,
            Oid = item.Oid,
            Name = item.Name,
            CommonName = item.CommonName,
            Description = item.Description,
            IsDefunct = item.IsDefunct,
            SubClassOf = item.SubClassOf?.Name,
            ClassType = item.Type,
            MandatoryPropertyNames = item.MandatoryProperties.OfType<ActiveDirectorySchemaProperty>().Select(static x => x.Name).ToArray(),
            OptionalPropertyNames = item.OptionalProperties.OfType<ActiveDirectorySchemaProperty>().Select(static x => x.Name).ToArray()
        };

    /// <summary>
    /// IsMultiValued is the inverse of IsSingleValued.
    /// </summary>
    DirectorySchemaProperty Convert(ActiveDirectorySchemaProperty item)
        => new(this)
        {
            SchemaId = item.SchemaGuid,
            Oid = item.Oid,
            Name = item.Name,
            CommonName = item.CommonName,
            Description = item.Description,
            IsDefunct = item.IsDefunct,
            IsMultiValued = !item.IsSingleValued,
            RangeLower = item.RangeLower,
            RangeUpper = item.RangeUpper,
            Syntax = item.Syntax
        };

    #endregion
}
