/*
 * Handles IEnumerable<TItem> values as a packed count, one flag for whether the items carry their
 * own type, and then the items. Read first collects every item into a list. It then adds them to
 * the new instance if that is an ICollection<TItem>, or else hands them to
 * SerializationHelper.CreateCollection to build the sequence.
 */
namespace Weldevik.Serialization.Binary.Special;

using System.Collections.Generic;
using Weldevik.IO;
using Weldevik.Serialization.Internal;
using Weldevik.Serialization.Utils;

internal class EnumerableSerializer<TCollection, TItem> : BaseSpecialSerializer<TCollection>
    where TCollection : System.Collections.Generic.IEnumerable<TItem>
{
    protected override TCollection Read(InternalBinarySerializer serializer, BinaryDataReader reader)
    {
        var instance = CreateInstance<TCollection>();
        var builder = instance as System.Collections.Generic.ICollection<TItem>;
        var itemType = typeof(TItem);
        var count = reader.ReadPackedUInt32();
        var encodeItemType = reader.ReadBoolean();
        var items = new List<TItem>();
        for (var i = 0; i < (long)count; i++)
        {
            var item = serializer.Read(itemType, encodeItemType);
            items.Add((TItem)item!);
        }
        // Sequences without ICollection<TItem>.Add (Queue<T>, Stack<T>) are built from the items.
        if (builder == null)
            return SerializationHelper.CreateCollection<TCollection, TItem>(typeof(TCollection), items);
        // AddAll puts the items into the instance created above in stream order.
        builder.AddAll(items);
        return instance;
    }

    protected override void Write(InternalBinarySerializer serializer, BinaryDataWriter writer, TCollection value)
    {
        var itemType = typeof(TItem);
        var encodeItemType = false;
        // Items are buffered because the count and flag written below depend on the whole
        // sequence, which is enumerated only once.
        var items = new List<TItem>();
        foreach (var item in value)
        {
            items.Add(item);
            // Any null item, or any item whose runtime type differs from TItem, turns the flag on
            // for the whole sequence.
            encodeItemType |= item?.GetType() != itemType;
        }

        // The count and the item-type flag are written for every sequence, as Read expects both.
        writer.WritePackedUInt32((uint)items.Count);
        writer.WriteBoolean(encodeItemType);

        foreach (var item in items)
        {
            serializer.Write(item, encodeItemType);
        }
    }
}
