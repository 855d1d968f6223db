/*
 * Describes one schema class as a snapshot of its attributes, with the base class and property
 * lists resolved lazily through the owning schema from stored names. Equality, the operators and
 * the hash code use only Name and ignore case, so instances with the same name compare equal.
 * Property lists are filtered from the schema's full property list and sorted by name, and
 * AllProperties merges the mandatory and optional lists.
 */
using System.DirectoryServices.ActiveDirectory;

namespace Weldevik.DirectoryServices.Linq;

public class DirectorySchemaClass
    : IEquatable<DirectorySchemaClass?>
{
    #region Fields

    readonly DirectorySchema _schema;
    readonly Lazy<DirectorySchemaClass?> _baseClass;
    readonly Lazy<DirectorySchemaProperty[]> _mandatoryProperties;
    readonly Lazy<DirectorySchemaProperty[]> _optionalProperties;
    readonly Lazy<DirectorySchemaProperty[]> _allProperties;

    #endregion

    #region Internal Constructors

    /// <summary>
    /// Properties are filled by object initializers after construction, so the lazy values must not
    /// be read before the names are set.
    /// </summary>
    internal DirectorySchemaClass(DirectorySchema schema)
    {
        _schema = schema;
        _baseClass = new(GetBaseClass);
        _mandatoryProperties = new(GetMandatoryProperties);
        _optionalProperties = new(GetOptionalProperties);
        _allProperties = new(GetAllProperties);
    }

    #endregion

    #region Public Properties

    public Guid SchemaId { get; internal set; }
    public string Oid { get; internal set; } = default!;
    public string Name { get; internal set; } = default!;
    public string? CommonName { get; internal set; } = default!;
    public string? Description { get; internal set; }
    public bool IsDefunct { get; internal set; }
    public SchemaClassType ClassType { get; internal set; }
    public DirectorySchemaClass? BaseClass { get => _baseClass.Value; }
    public DirectorySchemaProperty[] MandatoryProperties => _mandatoryProperties.Value;
    public DirectorySchemaProperty[] OptionalProperties => _optionalProperties.Value;
    public DirectorySchemaProperty[] AllProperties => _allProperties.Value;

    #endregion

    #region Internal Properties

    internal string? SubClassOf { get; set; } = default!;
    internal string[] MandatoryPropertyNames { get; set; } = default!;
    internal string[] OptionalPropertyNames { get; set; } = default!;

    #endregion

    #region Operators

    public static bool operator ==(DirectorySchemaClass? value1, DirectorySchemaClass? value2)
        => Equals(value1, value2);

    /// <summary>
    /// Null equals only null; otherwise names compare case-insensitively in the invariant culture,
    /// so "User" equals "user".
    /// </summary>
    public static bool Equals(DirectorySchemaClass? value1, DirectorySchemaClass? value2)
    {
        if (value1 is null)
        {
            return value2 is null;
        }

        if (value2 is null)
        {
            return false;
        }

        return string.Equals(value1.Name, value2.Name, StringComparison.InvariantCultureIgnoreCase);
    }

    public static bool operator !=(DirectorySchemaClass? value1, DirectorySchemaClass? value2)
        => NotEquals(value1, value2);

    /// <summary>
    /// Gives exactly the opposite of Equals for every pair, including nulls.
    /// </summary>
    public static bool NotEquals(DirectorySchemaClass? value1, DirectorySchemaClass? value2)
    {
        if (value1 is null)
        {
            return value2 is not null;
        }

        if (value2 is null)
        {
            return true;
        }

        return !string.Equals(value1.Name, value2.Name, StringComparison.InvariantCultureIgnoreCase);
    }

    #endregion

    #region IEquatable Methods

    public bool Equals(DirectorySchemaClass? other)
        => Equals(this, other);

    public override bool Equals(object? obj)
        => Equals(this, obj as DirectorySchemaClass);

    public override int GetHashCode()
        => StringComparer.OrdinalIgnoreCase.GetHashCode(Name.GetValueOrEmpty());

    public override string ToString()
        => Name;

    #endregion

    #region Private Methods

    /// <summary>
    /// Returns null when SubClassOf is empty or names the class itself, so walking BaseClass ends
    /// at the root of the hierarchy. Otherwise the name is looked up in the schema, which gives
    /// null if the name is unknown.
    /// </summary>
    DirectorySchemaClass? GetBaseClass()
    {
        if (string.IsNullOrEmpty(SubClassOf))
        {
            return null;
        }

        if (SubClassOf.EqualsIgnoreCase(Name))
        {
            return null;
        }

        return _schema.GetSchemaClass(SubClassOf);
    }

    /// <summary>
    /// Stored names are matched case-insensitively against the schema's full property list, and
    /// names missing from the schema are dropped. The first call loads every property of the
    /// schema.
    /// </summary>
    DirectorySchemaProperty[] GetMandatoryProperties()
    {
        if (MandatoryPropertyNames == null || MandatoryPropertyNames.Length == 0)
        {
            return [];
        }

        return _schema.AllProperties
            .Where(x => MandatoryPropertyNames.Contains(x.Name, StringComparer.InvariantCultureIgnoreCase))
            .OrderBy(x => x.Name)
            .ToArray();
    }

    DirectorySchemaProperty[] GetOptionalProperties()
    {
        if (OptionalPropertyNames == null || OptionalPropertyNames.Length == 0)
        {
            return [];
        }

        return _schema.AllProperties
            .Where(x => OptionalPropertyNames.Contains(x.Name, StringComparer.InvariantCultureIgnoreCase))
            .OrderBy(x => x.Name)
            .ToArray();
    }

    /// <summary>
    /// A property listed as both mandatory and optional appears twice, because Concat does not
    /// remove duplicates.
    /// </summary>
    DirectorySchemaProperty[] GetAllProperties()
        => MandatoryProperties
            .Concat(OptionalProperties)
            .OrderBy(x => x.Name)
            .ToArray();

    #endregion
}
