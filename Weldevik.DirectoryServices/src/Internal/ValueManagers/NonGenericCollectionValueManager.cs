/*
 * Fills an entity member typed as a non-generic collection from directory values, with the same
 * order of strategies as the generic manager but using IList and ArrayList. Elements are converted
 * as objects with no cast to ElementType.
 */
using System.Collections;
using System.DirectoryServices;
using System.Reflection;

using Weldevik.DirectoryServices.Internal.Converters;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.Internal;

namespace Weldevik.DirectoryServices.Internal.ValueManagers;

internal class NonGenericCollectionValueManager : CollectionValueManager
{
    public NonGenericCollectionValueManager(DirectoryMetaMember member, IConverter converter, Type elementType) : base(member, converter, elementType)
    {
    }

    public override object? GetEntityMemberValueFromPropertyCollection(DirectoryContext context, ICollection directoryPropertyValues)
    {
        throw new NotSupportedException();
    }

    public override void SetEntityMemberValueFromPropertyCollection(DirectoryContext context, object? entity, ICollection directoryPropertyValues)
    {
        var accessorType = Accessor.MemberType;

        var values = directoryPropertyValues.Cast<object>().Select(x => Converter.ToEntityMemberValue(context, Member, x)!).ToList();

        // Try to reuse existing instance
        if (Accessor.CanRead) {
            // Only a writable IList is refilled; an existing collection of another kind is
            // replaced when the member is writable.
            if (Accessor.GetValue(entity) is IList targetValue && (!targetValue.IsReadOnly)) {
                targetValue.Clear();
                foreach (var value in values) {
                    targetValue.Add(value);
                }
                return;
            }
        }

        if (Accessor.CanWrite) {
            // If the member type is an interface, try to create an ArrayList
            if (accessorType.IsInterface) {
                // Interface-typed members get an ArrayList, so the interface must be one ArrayList
                // implements.
                IList list = (IList)new ArrayList();
                foreach (var value in values) {
                    list.Add(value);
                }
                Accessor.SetValue(ref entity, list);
                return;
            }

            if (accessorType.IsClass && !accessorType.IsAbstract) {
                // Try to find ICollection constructor
                if (accessorType.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, [typeof(ICollection)], null) != null) {
                    var obj = Activation.CreateInstance(accessorType, values);
                    Accessor.SetValue(ref entity, obj);
                    return;
                }

                // Try to find a parameter-less constructor
                {
                    // The new instance must be a writable IList; otherwise the error below is
                    // thrown.
                    if (Activation.CreateInstance(accessorType) is IList targetValue && (!targetValue.IsReadOnly)) {
                        foreach (var item in values) {
                            targetValue.Add(item);
                        }
                        Accessor.SetValue(ref entity, targetValue);
                        return;
                    }
                }
            }
        }

        throw Errors.InvalidAccessorType(Member, accessorType);
    }
}
