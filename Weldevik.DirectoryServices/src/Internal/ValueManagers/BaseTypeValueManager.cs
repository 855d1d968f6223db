/*
 * Maps a member holding a single value, including byte[], to and from a directory property.
 * Reading converts only the first directory value; writing converts the member value and passes it
 * to SetDirectoryPropertyValueCore as a one-element list.
 */
using System.Collections;
using System.DirectoryServices;

using Weldevik.DirectoryServices.Internal.Converters;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.ValueManagers;

internal class BaseTypeValueManager : ValueManager
{
    public BaseTypeValueManager(DirectoryMetaMember member, IConverter converter) : base(member, converter) { }

    public override object? GetEntityMemberValueFromPropertyCollection(DirectoryContext context, ICollection directoryPropertyValues)
    {
        object? obj = null;
        // Extra directory values are ignored. With no values the converter receives null and
        // decides what the member gets.
        if (directoryPropertyValues.Count > 0) {
            var e = directoryPropertyValues.GetEnumerator();
            if (e.MoveNext()) {
                obj = e.Current;
            }
        }
        return Converter.ToEntityMemberValue(context, Member, obj);
    }

    public override void SetEntityMemberValueFromPropertyCollection(DirectoryContext context, object? entity, ICollection directoryPropertyValues)
    {
        if (Accessor.CanWrite) {
            var value = GetEntityMemberValueFromPropertyCollection(context, directoryPropertyValues);
            Accessor.SetValue(ref entity, value);
        }
        else {
            throw Errors.InvalidAccessorType(Member, Accessor.MemberType);
        }
    }

    public override void SetDirectoryPropertyValue(DirectoryContext context, object? entity, PropertyValueCollection directoryPropertyValues)
    {
        var value = Accessor.GetValue(entity);
        // A value the converter calls empty becomes null. SetDirectoryPropertyValueCore then drops
        // it, leaving the property cleared, unless the property is numeric with a lower range,
        // which is written instead.
        var directoryValue = Converter.IsEmpty(value) ? null : Converter.ToDirectoryValue(context, Member, value);

        SetDirectoryPropertyValueCore(context, directoryPropertyValues, [directoryValue]);
    }
}
