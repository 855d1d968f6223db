namespace Weldevik.Serialization.Binary.Special;

using System.Collections.Generic;
using Weldevik.IO;
using Weldevik.Serialization.Internal;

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
        for (var i = 0; i < (long)count; i++)
        {
            var item = serializer.Read(itemType, encodeItemType);
            builder?.Add((TItem)item!);
        }
        return instance;
    }

    protected override void Write(InternalBinarySerializer serializer, BinaryDataWriter writer, TCollection value)
    {
        var collection = value as System.Collections.Generic.ICollection<TItem>;
        writer.WritePackedUInt32((uint)(collection == null ? 0 : collection.Count));

        if (collection != null)
        {
            var itemType = typeof(TItem);
            var encodeItemType = false;
            var items = new List<TItem>();
            foreach (var item in value)
            {
                items.Add(item);
                encodeItemType |= item?.GetType() != itemType;
            }

            writer.WriteBoolean(encodeItemType);

            foreach (var item in items)
            {
                serializer.Write(item, encodeItemType);
            }
        }
    }
}
