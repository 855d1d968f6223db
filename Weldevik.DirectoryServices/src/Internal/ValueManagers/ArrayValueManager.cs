/*
 * Converts between a multi-valued directory property and an entity member typed as an array.
 * Reading builds a new array of ElementType with one converted element per directory value;
 * writing is inherited from CollectionValueManager.
 */
using System.Collections;
using System.DirectoryServices;

using Weldevik.DirectoryServices.Internal.Converters;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.ValueManagers;

internal class ArrayValueManager : CollectionValueManager
{
    public ArrayValueManager(DirectoryMetaMember member, IConverter converter, Type elementType) : base(member, converter, elementType) { }

    public override object? GetEntityMemberValueFromPropertyCollection(DirectoryContext context, ICollection directoryPropertyValues)
    {
        // The array is sized from Count, so an empty property gives a zero-length array, not null.
        // Each converted value must be assignable to ElementType, or SetValue throws.
        var array = Array.CreateInstance(ElementType, directoryPropertyValues.Count);
        var index = 0;
        foreach (var item in directoryPropertyValues) {
            var obj = Converter.ToEntityMemberValue(context, Member, item);
            array.SetValue(obj, index++);
        }
        return array;
    }

    public override void SetEntityMemberValueFromPropertyCollection(DirectoryContext context, object? entity, ICollection directoryPropertyValues)
    {
        // The whole array is replaced, so the member must be writable; otherwise an
        // invalid-accessor error is thrown.
        if (Accessor.CanWrite) {
            var value = GetEntityMemberValueFromPropertyCollection(context, directoryPropertyValues);
            Accessor.SetValue(ref entity, value);
        }
        else {
            throw Errors.InvalidAccessorType(Member, Accessor.MemberType);
        }
    }
}
