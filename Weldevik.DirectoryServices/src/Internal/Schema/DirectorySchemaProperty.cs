/*
 * Captures a directory schema attribute as a plain snapshot: its name, whether it can hold several
 * values, optional range limits, its syntax, and the .NET type its values map to. All values are
 * read once in the constructor, so the object stays usable after the source schema property is
 * disposed. The managed type is chosen by a switch on the syntax, and the computed members answer
 * range and numeric questions from the stored values alone.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices.ActiveDirectory;

#endregion

namespace Weldevik.DirectoryServices.Internal.Schema;

internal class DirectorySchemaProperty
{
    #region Constructor

    public DirectorySchemaProperty(ActiveDirectorySchemaProperty value)
    {
        Name = value.Name;
        // Inverts the source flag so that true means the attribute can hold several values.
        IsMultiValued = !value.IsSingleValued;
        RangeLower = value.RangeLower;
        RangeUpper = value.RangeUpper;
        Syntax = value.Syntax;
        // Derived once from the syntax; for example Int64 maps to long, Enumeration maps to int,
        // and any syntax not in the switch maps to object.
        ManagedType = GetManagedType(value.Syntax);
    }

    #endregion

    #region Properties

    public string Name { get; }
    public bool IsMultiValued { get; }
    public int? RangeLower { get; }
    public int? RangeUpper { get; }
    [SuppressMessage("Naming", "CA1721:Property names should not match get methods", Justification = "<Pending>")]
    public ActiveDirectorySyntax Syntax { get; }
    public Type ManagedType { get; }

    #endregion

    #region Computed Properties

    /// <summary>
    /// True when either bound is set, so a property with only an upper limit still counts as
    /// ranged.
    /// </summary>
    public bool HasRange => RangeLower.HasValue || RangeUpper.HasValue;

    /// <summary>
    /// Enumeration counts as numeric here, which matches its int mapping in GetManagedType.
    /// </summary>
    public bool IsNumeric => Syntax == ActiveDirectorySyntax.Int || Syntax == ActiveDirectorySyntax.Int64 || Syntax == ActiveDirectorySyntax.Enumeration;

    #endregion

    #region Methods

    public override string ToString() => Name;

    private static Type GetManagedType(ActiveDirectorySyntax syntax)
    {
        switch (syntax)
        {
            case ActiveDirectorySyntax.CaseExactString:
            case ActiveDirectorySyntax.CaseIgnoreString:
            case ActiveDirectorySyntax.DirectoryString:
            case ActiveDirectorySyntax.Oid:
            case ActiveDirectorySyntax.DN:
            case ActiveDirectorySyntax.DNWithBinary:
            case ActiveDirectorySyntax.IA5String:
            case ActiveDirectorySyntax.PrintableString:
            case ActiveDirectorySyntax.ORName:
                return typeof(string);
            case ActiveDirectorySyntax.Bool:
                return typeof(bool);
            case ActiveDirectorySyntax.OctetString:
            case ActiveDirectorySyntax.SecurityDescriptor:
            case ActiveDirectorySyntax.Sid:
            case ActiveDirectorySyntax.ReplicaLink:
                return typeof(byte[]);
            case ActiveDirectorySyntax.Int:
            case ActiveDirectorySyntax.Enumeration:
                return typeof(int);
            case ActiveDirectorySyntax.Int64:
                return typeof(long);
            case ActiveDirectorySyntax.GeneralizedTime:
            case ActiveDirectorySyntax.UtcTime:
                return typeof(DateTime);
            case ActiveDirectorySyntax.NumericString:
            case ActiveDirectorySyntax.DNWithString:
                return typeof(string);
            // Any syntax not listed above falls back to object.
            default:
                return typeof(object);
        }
    }

    #endregion
}
