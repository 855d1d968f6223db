/*
 * Registry of directory-mapped types that accepts only types marked with DirectoryClassAttribute.
 * It adds a lookup by mapped directory class name. A lookup first checks the types already
 * registered, then scans every loaded assembly for a type whose attribute Name matches, and
 * registers what it finds. Results, including misses, are cached per name until Clear.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Diagnostics;
using Weldevik.Metadata;

namespace Weldevik.Directoryservices.Internal.Metadata;

internal class DirectoryMetaModel
    : MetaModel<DirectoryMetaModel, DirectoryMetaType, DirectoryMetaMember>
{
    /// <summary>
    /// Keys use the dictionary's default ordinal, case-sensitive comparer, so "User" and "user" are
    /// cached separately even though the search ignores case.
    /// </summary>
    private readonly ConcurrentDictionary<string, DirectoryMetaType> _typeMapByMappedName = [];

    /// <summary>
    /// Clears the name cache along with the base registry, so a later name lookup cannot return a
    /// meta type the base no longer holds.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        _typeMapByMappedName.Clear();
    }

    public DirectoryMetaType GetMetaTypeByMappedName(string mappedName)
    {
        Checks.DebugCheckArgNotNullOrEmpty(mappedName, nameof(mappedName));
        // A null result from the factory is stored as well, so later calls for that name return
        // null without searching again.
        return _typeMapByMappedName.GetOrAdd(mappedName, FindByMappedName!);
    }

    protected override bool AcceptType(Type type)
    {
        return type.GetCustomAttribute<DirectoryClassAttribute>(true) != null;
    }

    protected override DirectoryMetaType CreateMetaType(Type type)
    {
        return new DirectoryMetaType(this, type);
    }

    private DirectoryMetaType? FindByMappedName(string mappedName)
    {
        // Matches registered types by MappedName, which falls back to the CLR type name, and
        // ignores case.
        DirectoryMetaType? mappingType = GetMetaTypes()
            .FirstOrDefault(x => string.Equals(mappedName, x.MappedName, StringComparison.InvariantCultureIgnoreCase));

        if (mappingType != null)
        {
            return mappingType;
        }

        // The assembly scan compares only the attribute's explicit Name, so a type without Name is
        // found here only if it is already registered.
        foreach (Assembly item in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type? type = FindTypeByMappedName(item, mappedName);
            if (type != null && AcceptType(type))
            {
                // GetMetaType registers the type in the model, so the next lookup succeeds from
                // the registered set.
                mappingType = GetMetaType(type);
                return mappingType;
            }
        }

        return null;
    }

    private static Type? FindTypeByMappedName(Assembly assembly, string name)
    {
        Type?[] types;
        try
        {
            types = assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            // Keeps the types that did load; the ones that failed appear as null entries and are
            // skipped below.
            types = ex.Types;
        }

        foreach (Type? type in types)
        {
            if (type == null)
            {
                continue;
            }

            DirectoryClassAttribute? attribute = type.GetCustomAttribute<DirectoryClassAttribute>(true);
            if (attribute != null)
            {
                if (string.Equals(attribute.Name, name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return type;
                }
            }
        }

        return null;
    }
}
