/*
 * Marks a field or property as mapped to a directory attribute and sets how it is named,
 * synchronized, inserted and updated.
 */
using System;

namespace Weldevik.DirectoryServices.Linq;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public sealed class DirectoryPropertyAttribute : Attribute
{
    /// <summary>
    /// Members are insertable and updatable unless the attribute turns these off; every other
    /// option starts at its default.
    /// </summary>
    public DirectoryPropertyAttribute()
    {
        IsInsertable = true;
        IsUpdatable = true;
    }

    public AutoSync AutoSync { get; set; }

    public Type? ElementType { get; set; }

    public bool IsMandatory { get; set; }

    public bool IsInsertable { get; set; }

    public bool IsUpdatable { get; set; }

    public string? Name { get; set; }

    public DirectoryTemporalType TemporalType { get; set; }
}
