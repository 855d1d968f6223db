/*
 * Holds the mapping metadata for one field or property that carries DirectoryPropertyAttribute.
 * Most of its settings are read straight from that attribute. The ValueManager is built lazily
 * from this member the first time it is needed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Diagnostics;
using Weldevik.DirectoryServices.Internal.ValueManagers;
using Weldevik.Metadata;

namespace Weldevik.Directoryservices.Internal.Metadata;

internal class DirectoryMetaMember
    : MetaMember<DirectoryMetaModel, DirectoryMetaType, DirectoryMetaMember>
{
    private readonly DirectoryPropertyAttribute _attribute;
    private readonly Lazy<ValueManager> _valueManager;

    public DirectoryMetaMember(DirectoryMetaType metaType, MemberInfo memberInfo)
        : base(metaType, memberInfo)
    {
        Checks.DebugCheckArgNotNull(metaType, nameof(metaType));
        Checks.DebugCheckArgNotNull(memberInfo, nameof(memberInfo));
        // The null-forgiving operator relies on DirectoryMetaType accepting only fields and
        // properties that carry this attribute.
        _attribute = memberInfo.GetCustomAttribute<DirectoryPropertyAttribute>(true)!;
        // Deferred so that creating metadata for a type does not build every member's value
        // manager; ValueManager.Create receives the fully constructed member.
        _valueManager = new Lazy<ValueManager>(() => ValueManager.Create(this));
    }

    public Type ElementType => _attribute.ElementType!;
    public bool IsMandatory => _attribute.IsMandatory;
    public bool IsNullable => TypeHelper.IsNullableType(MemberType);
    public bool IsInsertable => _attribute.IsInsertable;
    public bool IsUpdatable => _attribute.IsUpdatable;
    public AutoSync AutoSync => _attribute.AutoSync;

    /// <summary>
    /// Falls back to the CLR member name when the attribute's Name is null or empty, so Name = ""
    /// maps to MemberName.
    /// </summary>
    public string MappedName
    {
        get
        {
            return string.IsNullOrEmpty(_attribute.Name)
                ? MemberName
                : _attribute.Name;
        }
    }

    public DirectoryTemporalType TemporalType => _attribute.TemporalType;
    public ValueManager ValueManager => _valueManager.Value;
}
