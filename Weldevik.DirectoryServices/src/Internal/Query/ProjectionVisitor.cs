/*
 * Works out which directory attributes a query must load for a Select projection. When there is no
 * projection, or the lambda returns the entity type itself, it takes every mapped member name plus
 * adsPath and objectClass. Otherwise it walks the lambda body. Each member read on the lambda
 * parameter that maps to a meta member adds its mapped name, and a read of the IDirectoryEntity
 * Path property adds adsPath. PropertiesToLoad then removes duplicates, sorts and caches the
 * result.
 */
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Query;

/// <summary>
///     Visits projection expression to retrieve all properties that need to be loaded from directory source.
/// </summary>
internal class ProjectionVisitor : ExpressionVisitor
{
    private readonly DirectoryMetaType _metaType;

    /// <summary>
    /// Raw attribute names, possibly with duplicates; filled only during construction.
    /// </summary>
    private readonly List<string> _propertyNames;
    /// <summary>
    /// Stays null for the load-everything case, so callers can tell that there is no projection to
    /// apply.
    /// </summary>
    private readonly LambdaExpression? _projectionExpression;
    private string[]? _propertiesToLoad;

    public ProjectionVisitor(DirectoryMetaType metaType, LambdaExpression? projectionExpression = null)
    {
        _metaType = metaType;
        // An identity projection such as x => x has a body type equal to the entity type, so it
        // loads the full attribute set.
        if (projectionExpression is null || projectionExpression.Body.Type == metaType.Type)
        {
            _projectionExpression = null;
            _propertyNames = metaType.Members.Select(x => x.MappedName).ToList();
            _propertyNames.Add("adsPath");
            _propertyNames.Add("objectClass");
        }
        else
        {
            _projectionExpression = projectionExpression;
            _propertyNames = new List<string>();
            // Runs last because VisitMember appends to _propertyNames, which must already exist.
            Execute();
        }
    }

    /// <summary>
    /// False when a projection reads no mapped member and no Path, such as x =&gt; 42 or x =&gt;
    /// x.SomeUnmappedProperty.
    /// </summary>
    public bool HasMappedProperties => _propertyNames.Count > 0;

    public string[] PropertiesToLoad
    {
        get
        {
            // Built once on first read. For ["cn", "CN", "mail"], the case-insensitive Distinct
            // keeps the first spelling and gives ["cn", "mail"].
            return _propertiesToLoad ??= _propertyNames
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(x => x)
                .ToArray();
        }
    }

    public LambdaExpression? ProjectionExpression => _projectionExpression;

    private void Execute()
    {
        Visit(_projectionExpression!.Body);
    }

    /// <summary>
    /// Does not call the base visitor, so the inner expression of a member access is never walked.
    /// For x.Manager.Name, the outer access has a member expression as its target and is rejected
    /// before Manager is reached.
    /// </summary>
    protected override Expression VisitMember(MemberExpression memberExpression)
    {
        MemberInfo member = memberExpression.Member;
        // Only direct reads on the lambda parameter are accepted; captured variables and nested
        // member chains throw.
        if (memberExpression.Expression == null ||
            memberExpression.Expression.NodeType != ExpressionType.Parameter)
        {
            throw Errors.InvalidMember(member);
        }

        DirectoryMetaMember? metaMember = _metaType.GetMember(member);
        if (metaMember is not null)
        {
            _propertyNames.Add(metaMember.MappedName);
            return memberExpression;
        }

        if (IsProperty<IDirectoryEntity>(member as PropertyInfo, x => x.Path))
        {
            _propertyNames.Add("adsPath");
            return memberExpression;
        }

        // Members that are neither mapped nor Path add nothing and are left to the in-memory
        // projection.
        return memberExpression;
    }

    /// <summary>
    /// True only when the class property's public getter is the method that implements the getter
    /// of the interface property selected by the lambda. A null property, a missing declaring type,
    /// no public getter, a selector that does not pick a property, or a type that does not
    /// implement T all give false.
    /// </summary>
    private static bool IsProperty<T>(PropertyInfo? classProperty, Expression<Func<T, object>> interfacePropertExpression)
    {
        if (classProperty == null)
        {
            return false;
        }

        Type? classType = classProperty.DeclaringType;
        if (classType == null)
        {
            return false;
        }

        MethodInfo? classGetMethods = classProperty.GetGetMethod();
        if (classGetMethods == null)
        {
            return false;
        }

        Type interfaceType = typeof(T);
        if (interfacePropertExpression.GetMemberInfo() is not PropertyInfo interfaceProperty)
        {
            return false;
        }

        if (!classType.ImplementsInterface(interfaceType))
        {
            return false;
        }

        MethodInfo? interfaceGetMethods = interfaceProperty.GetGetMethod();
        // The interface map pairs InterfaceMethods[i] with the TargetMethods[i] that implements
        // it, so both arrays are scanned by the same index.
        InterfaceMapping interfaceMap = classType.GetInterfaceMap(interfaceType);

        for (int i = 0; i < interfaceMap.InterfaceMethods.Length; i++)
        {
            if (interfaceMap.InterfaceMethods[i] == interfaceGetMethods &&
                interfaceMap.TargetMethods[i] == classGetMethods)
            {
                return true;
            }
        }

        return false;
    }
}
