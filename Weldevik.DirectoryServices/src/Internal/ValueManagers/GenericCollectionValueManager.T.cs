/*
 * Fills an entity member typed as a generic collection of T from directory values. Values are
 * converted first, then the member is filled through the first strategy that fits: refill the
 * existing collection, then create a List<T> for an interface-typed member, then construct the
 * member's own class. If none fits, an invalid-accessor error is thrown.
 */
using System.Collections;
using System.DirectoryServices;
using System.Reflection;

using Weldevik.DirectoryServices.Internal.Converters;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.Internal;

namespace Weldevik.DirectoryServices.Internal.ValueManagers;

internal class GenericCollectionValueManager<T> : CollectionValueManager
{
    public GenericCollectionValueManager(DirectoryMetaMember member, IConverter converter) : base(member, converter, typeof(T))
    {
    }

    public override object? GetEntityMemberValueFromPropertyCollection(DirectoryContext context, ICollection directoryPropertyValues)
    {
        // This manager has no standalone read; only the set method fills the member.
        throw new NotSupportedException();
    }

    public override void SetEntityMemberValueFromPropertyCollection(DirectoryContext context, object? entity, ICollection directoryPropertyValues)
    {
        var accessorType = Accessor.MemberType;

        // Every directory value is converted before the member is touched, so a conversion failure
        // leaves the existing collection unchanged.
        var values = directoryPropertyValues.Cast<object>().Select(x => (T)Converter.ToEntityMemberValue(context, Member, x)!).ToList();

        // Try to reuse existing instance
        if (Accessor.CanRead) {
            var targetValue = Accessor.GetValue(entity);
            if (targetValue != null) {
                if (targetValue is IList list && (!list.IsReadOnly)) {
                    list.Clear();
                    foreach (var value in values) {
                        list.Add(value);
                    }
                    // Returning here skips the setter, so a writable member keeps its current
                    // collection instance.
                    return;
                }

                // Used for collections that implement the generic interface but not IList; the
                // wrapper is built for the collection's runtime type.
                var wrapper = new GenericCollectionInterfaceWrapper(targetValue.GetType(), this.ElementType);
                if (!wrapper.IsReadOnly(targetValue)) {
                    wrapper.Clear(targetValue);
                    foreach (var value in values) {
                        wrapper.Add(targetValue, value);
                    }
                    return;
                }
            }
        }

        if (Accessor.CanWrite) {
            // If the member type is an interface, try to create a `List<_ElementType>`
            if (accessorType.IsInterface) {
                var list = (IList)Activation.CreateInstance(typeof(List<>).MakeGenericType(ElementType))!;
                foreach (var value in values) {
                    list.Add(value);
                }
                Accessor.SetValue(ref entity, list);
                return;
            }

            // Abstract classes and structs fall through to the error.
            if (accessorType.IsClass && !accessorType.IsAbstract) {
                var collectionType = typeof(ICollection<>).MakeGenericType(ElementType);

                // Try to find ICollection<T> constructor
                if (accessorType.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, [collectionType], null) != null) {
                    var obj = Activation.CreateInstance(accessorType, values);
                    Accessor.SetValue(ref entity, obj);
                    return;
                }

                // Try to find a parameter-less constructor
                {
                    var obj = Activation.CreateInstance(accessorType);

                    if (obj is IList list) {
                        foreach (var value in values) {
                            list.Add(value);
                        }
                        Accessor.SetValue(ref entity, obj);
                        return;
                    }

                    // Try to wrap
                    var wrapper = new GenericCollectionInterfaceWrapper(accessorType, this.ElementType);
                    // If the new instance reports itself read-only, the member is left unset and
                    // the error below is thrown.
                    if (!wrapper.IsReadOnly(obj)) {
                        foreach (var value in values) {
                            wrapper.Add(obj, value);
                        }
                        Accessor.SetValue(ref entity, obj);
                        return;
                    }
                }

            }
        }

        throw Errors.InvalidAccessorType(Member, accessorType);
    }

}
