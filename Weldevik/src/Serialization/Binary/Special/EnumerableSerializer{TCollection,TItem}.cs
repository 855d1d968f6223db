/*
 * Serializes an IEnumerable<TItem> as a packed count, a flag saying whether items carry their own
 * type, and then the items. Write handles only ICollection<TItem> values. Read creates the
 * collection and adds each item through ICollection<TItem> when the collection implements it.
 */
using System;
using System.Collections.Generic;
using Weldevik.IO;

namespace Weldevik.Serialization.Binary.Special;

/// <summary>
/// Represents the serializer for <see cref="IEnumerable{T}"/>.
/// </summary>
internal class EnumerableSerializer<TCollection, TItem> : BaseSpecialSerializer<TCollection>
    where TCollection : IEnumerable<TItem>
{
    #region BaseSpecialSerializer

    protected override TCollection Read(InternalBinarySerializer serializer, DataReader reader)
    {
        TCollection collection = CreateInstance<TCollection>();
        ICollection<TItem> genericCollection = collection as ICollection<TItem>;
        Type itemType = typeof(TItem);
        UInt32 count = reader.ReadPackedUInt32();
        // The flag is always present, even for an empty or non-collection value, because Write
        // emits it in both branches.
        Boolean encodeItemType = reader.ReadBoolean();

        for (Int32 i = 0; i < count; i++)
        {
            Object item = serializer.Read(itemType, encodeItemType);

            if (genericCollection != null)
            {
                genericCollection.Add((TItem)item);
            }
        }

        return collection;
    }

    protected override void Write(InternalBinarySerializer serializer, DataWriter writer, TCollection value)
    {
        ICollection<TItem> collection = value as ICollection<TItem>;
        writer.WritePackedUInt32((UInt32)(collection == null ? 0 : collection.Count));

        if (collection != null)
        {
            Type itemType = typeof(TItem);
            Boolean encodeItemType = false;
            List<TItem> items = new List<TItem>();

            foreach (TItem item in value)
            {
                items.Add(item);
                // Any null item, or an item of a type other than TItem, sets the flag, and all
                // items are then written with their type. For a List<Object> holding Int32 values
                // the flag is true.
                encodeItemType |= item?.GetType() != itemType;
            }

            writer.WriteBoolean(encodeItemType);

            foreach (TItem item in items)
            {
                serializer.Write(item, encodeItemType);
            }
        }
        else
        {
            // Writing false here keeps the layout of count followed by flag that Read expects.
            writer.WriteBoolean(false);
        }
    }

    #endregion
}
