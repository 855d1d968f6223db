/*
 * Marks a class or struct as a directory entity; Name overrides the type name used as its class
 * name.
 */
using System;

namespace Weldevik.DirectoryServices.Linq;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false)]
public sealed class DirectoryClassAttribute : Attribute
{
    public DirectoryClassAttribute()
    {
    }

    public string? Name { get; set; }
}
