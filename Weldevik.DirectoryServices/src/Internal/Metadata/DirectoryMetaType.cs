/*
 * Mapping metadata for one class marked with DirectoryClassAttribute. Members are only the fields
 * and properties that carry DirectoryPropertyAttribute. The type works out its mapped class name
 * and which mapped base types it inherits from. It also builds two member lists that need
 * auto-sync on insert and on update. These derived lists are computed lazily on first access and
 * then kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Diagnostics;
using Weldevik.Metadata;

namespace Weldevik.Directoryservices.Internal.Metadata;

internal class DirectoryMetaType
    : MetaType<DirectoryMetaModel, DirectoryMetaType, DirectoryMetaMember>
{
    private readonly Lazy<DirectoryMetaMember[]> _autoSyncOnInsertMembers;
    private readonly Lazy<DirectoryMetaMember[]> _autoSyncOnUpdateMembers;
    private readonly Lazy<DirectoryMetaType[]> _baseTypes;
    private readonly DirectoryClassAttribute _attribute;

    public DirectoryMetaType(DirectoryMetaModel metaModel, Type type)
        : base(metaModel, type)
    {
        Checks.DebugCheckArgNotNull(metaModel, nameof(metaModel));
        Checks.DebugCheckArgNotNull(type, nameof(type));
        // Non-null because DirectoryMetaModel.AcceptType admits only types carrying this
        // attribute.
        _attribute = type.GetCustomAttribute<DirectoryClassAttribute>(true)!;
        // Deferred because GetBaseTypes asks the model for other meta types, and the member lists
        // need Members to be populated.
        _baseTypes = new Lazy<DirectoryMetaType[]>(GetBaseTypes);
        _autoSyncOnInsertMembers = new Lazy<DirectoryMetaMember[]>(GetAllAutoSyncOnInsertMembers);
        _autoSyncOnUpdateMembers = new Lazy<DirectoryMetaMember[]>(GetAllAutoSyncOnUpdateMembers);
    }

    public string MappedName
    {
        get
        {
            // With no explicit Name, the CLR type name is the directory class name.
            return string.IsNullOrEmpty(_attribute.Name)
                ? Type.Name
                : _attribute.Name;
        }
    }

    public DirectoryMetaType[] BaseTypes => _baseTypes.Value;
    public DirectoryMetaMember[] AutoSyncOnInsertMembers => _autoSyncOnInsertMembers.Value;
    public DirectoryMetaMember[] AutoSyncOnUpdateMembers => _autoSyncOnUpdateMembers.Value;

    protected override bool AcceptField(FieldInfo fieldInfo)
    {
        return fieldInfo.GetCustomAttribute<DirectoryPropertyAttribute>(true) != null;
    }

    protected override bool AcceptProperty(PropertyInfo propertyInfo) =>
        propertyInfo.GetCustomAttribute<DirectoryPropertyAttribute>(true) is not null;

    protected override DirectoryMetaMember CreateMember(MemberInfo memberInfo)
    {
        return new DirectoryMetaMember(this, memberInfo);
    }

    /// <summary>
    /// Walks up the inheritance chain, nearest base first, and stops before object. It keeps only
    /// bases the model returns a meta type for. For C : B : A with B and A both mapped, the result
    /// is [B, A].
    /// </summary>
    private DirectoryMetaType[] GetBaseTypes()
    {
        List<DirectoryMetaType> metaTypes = [];
        Type? currentType = Type.BaseType;
        while (currentType != null && currentType != typeof(object))
        {
            DirectoryMetaType? item = MetaModel.GetMetaType(currentType);
            if (item != null)
            {
                metaTypes.Add(item);
            }

            currentType = currentType.BaseType;
        }

        return metaTypes.ToArray();
    }

    /// <summary>
    /// AutoSync is tested as bit flags, so a member marked OnInsert | OnUpdate appears in both this
    /// list and the update list.
    /// </summary>
    private DirectoryMetaMember[] GetAllAutoSyncOnInsertMembers()
    {
        return Members.Where(x => (x.AutoSync & AutoSync.OnInsert) != 0).ToArray();
    }

    private DirectoryMetaMember[] GetAllAutoSyncOnUpdateMembers()
    {
        return Members.Where(x => (x.AutoSync & AutoSync.OnUpdate) != 0).ToArray();
    }
}
