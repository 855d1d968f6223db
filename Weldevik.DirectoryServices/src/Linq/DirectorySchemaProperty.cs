/*
 * Describes one directory schema attribute (identity, value range, multiplicity and syntax) and
 * works out the .NET type of its values from Syntax. Instances get a DirectorySchema at
 * construction and are filled through internal setters. ManagedType is computed lazily and cached,
 * so Syntax must be assigned before ManagedType is first read. The operators and instance Equals
 * all route through the static Equals and NotEquals pair, which compare names ignoring case.
 */
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;

namespace Weldevik.DirectoryServices.Linq;

/// <summary>
/// Equality and hashing go by Name alone, as for DirectorySchemaClass.
/// </summary>
public class DirectorySchemaProperty
    : IEquatable<DirectorySchemaProperty?>
{
    #region Fields

    readonly DirectorySchema _schema;
    /// <summary>
    /// The Lazy is built from a factory alone, so it runs in thread-safe execution-and-publication
    /// mode and GetManagedType runs at most once per instance.
    /// </summary>
    readonly Lazy<Type> _managedType;

    #endregion

    #region Internal Constructors

    internal DirectorySchemaProperty(DirectorySchema schema)
    {
        _schema = schema;
        // Deferring the mapping lets Syntax be set after construction; a read that happens before
        // Syntax is set caches the mapping for the default Syntax value.
        _managedType = new(GetManagedType);
    }

    #endregion

    #region Public Properties

    public Guid SchemaId { get; internal set; }
    public string Oid { get; internal set; } = default!;
    public string Name { get; internal set; } = default!;
    public string? CommonName { get; internal set; } = default!;
    public string? Description { get; internal set; }
    public bool IsDefunct { get; internal set; }
    /// <summary>
    /// Inverted from the platform's IsSingleValued flag.
    /// </summary>
    public bool IsMultiValued { get; internal set; }
    public int? RangeLower { get; internal set; }
    public int? RangeUpper { get; internal set; }
    public ActiveDirectorySyntax Syntax { get; internal set; }
    /// <summary>
    /// The first read runs GetManagedType; later reads return that cached type even if Syntax
    /// changes afterwards.
    /// </summary>
    public Type ManagedType => _managedType.Value;

    #endregion

    #region Internal Properties

    /// <summary>
    /// Enumeration counts as numeric because it maps to int in GetManagedType.
    /// </summary>
    internal bool IsNumeric
        => Syntax == ActiveDirectorySyntax.Int ||
           Syntax == ActiveDirectorySyntax.Int64 ||
           Syntax == ActiveDirectorySyntax.Enumeration;

    #endregion

    #region Operators

    public static bool operator ==(DirectorySchemaProperty? value1, DirectorySchemaProperty? value2)
        => Equals(value1, value2);

    public static bool Equals(DirectorySchemaProperty? value1, DirectorySchemaProperty? value2)
    {
        // Two nulls count as equal, and one null against a non-null is unequal, so the operators
        // never dereference a null operand.
        if (value1 is null)
        {
            return value2 is null;
        }

        if (value2 is null)
        {
            return false;
        }

        // For example, "sAMAccountName" and "samaccountname" compare equal here, while SchemaId
        // and Oid are never consulted.
        return string.Equals(value1.Name, value2.Name, StringComparison.InvariantCultureIgnoreCase);
    }

    public static bool operator !=(DirectorySchemaProperty? value1, DirectorySchemaProperty? value2)
        => NotEquals(value1, value2);

    /// <summary>
    /// NotEquals repeats the logic of Equals instead of negating it, so any change to one must be
    /// mirrored in the other to keep == and != opposite.
    /// </summary>
    public static bool NotEquals(DirectorySchemaProperty? value1, DirectorySchemaProperty? value2)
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

    public bool Equals(DirectorySchemaProperty? other)
        => Equals(this, other);

    /// <summary>
    /// The as cast turns any non-property argument into null, so comparing against a string holding
    /// the same name returns false.
    /// </summary>
    public override bool Equals(object? obj)
        => Equals(this, obj as DirectorySchemaProperty);

    public override int GetHashCode()
        => StringComparer.OrdinalIgnoreCase.GetHashCode(Name.GetValueOrEmpty());

    /// <summary>
    /// Returning Name makes a property print as its attribute name in interpolation and debugging
    /// output.
    /// </summary>
    public override string ToString()
        => Name;

    #endregion

    #region Private Methods

    /// <summary>
    /// Maps an attribute syntax to the .NET type its values are read as. DN syntaxes map to string,
    /// SecurityDescriptor to raw bytes, and Sid to SecurityIdentifier; syntaxes not listed fall
    /// back to object.
    /// </summary>
    Type GetManagedType()
        => Syntax switch
        {
            ActiveDirectorySyntax.DirectoryString => typeof(string),
            ActiveDirectorySyntax.CaseExactString => typeof(string),
            ActiveDirectorySyntax.CaseIgnoreString => typeof(string),
            ActiveDirectorySyntax.DN => typeof(string),
            ActiveDirectorySyntax.DNWithBinary => typeof(string),
            ActiveDirectorySyntax.Oid => typeof(string),
            ActiveDirectorySyntax.IA5String => typeof(string),
            ActiveDirectorySyntax.PrintableString => typeof(string),
            ActiveDirectorySyntax.ORName => typeof(string),

            ActiveDirectorySyntax.Bool => typeof(bool),

            ActiveDirectorySyntax.OctetString => typeof(byte[]),
            ActiveDirectorySyntax.ReplicaLink => typeof(byte[]),

            ActiveDirectorySyntax.Int => typeof(int),
            ActiveDirectorySyntax.Enumeration => typeof(int),

            ActiveDirectorySyntax.Int64 => typeof(long),

            ActiveDirectorySyntax.GeneralizedTime => typeof(DateTime),
            ActiveDirectorySyntax.UtcTime => typeof(DateTime),
            ActiveDirectorySyntax.Sid => typeof(SecurityIdentifier),
            ActiveDirectorySyntax.SecurityDescriptor => typeof(byte[]),
            ActiveDirectorySyntax.NumericString => typeof(string),
            ActiveDirectorySyntax.DNWithString => typeof(string),

            ActiveDirectorySyntax.AccessPointDN => typeof(object),
            ActiveDirectorySyntax.PresentationAddress => typeof(object),

            _  => typeof(object)
        };

    #endregion
}
