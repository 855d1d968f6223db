/*
 * Base for managers of array and collection members, with one shared write path that converts each
 * element and hands the list to SetDirectoryPropertyValueCore. ElementType is the element type the
 * converter works on.
 */
using System.Collections;
using System.DirectoryServices;

using Weldevik.DirectoryServices.Internal.Converters;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.ValueManagers;

internal abstract class CollectionValueManager : ValueManager
{
    protected CollectionValueManager(DirectoryMetaMember member, IConverter converter, Type elementType) : base(member, converter)
    {
        this.ElementType = elementType;
    }

    protected Type ElementType { get; private set; }

    public sealed override void SetDirectoryPropertyValue(DirectoryContext context, object? entity, PropertyValueCollection directoryPropertyValues)
    {
        var objList = new List<object?>();
        // A null member value, or one that is not enumerable, gives an empty list, which clears
        // the directory property.
        if (Accessor.GetValue(entity) is IEnumerable items) {
            foreach (var item in items) {
                // Empty elements become null here and are skipped later, so they add no directory
                // value.
                var directoryValue = Converter.IsEmpty(item) ? null : Converter.ToDirectoryValue(context, Member, item);
                objList.Add(directoryValue);
            }
        }

        SetDirectoryPropertyValueCore(context, directoryPropertyValues, objList);
    }
}
