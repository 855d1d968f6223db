/*
 * Handles non-generic sequences as a packed count followed by items that always carry their own
 * type.
 */
namespace Weldevik.Serialization.Binary.Special;

using Weldevik.IO;
using Weldevik.Serialization.Internal;

internal class EnumerableSerializer<TCollection> : BaseSpecialSerializer<TCollection>
    where TCollection : System.Collections.IEnumerable
{
    protected override TCollection Read(InternalBinarySerializer serializer, BinaryDataReader reader)
    {
        var instance = CreateInstance<TCollection>();
        var builder = instance as System.Collections.IList;
        var count = reader.ReadPackedUInt32();
        for (var i = 0; i < (long)count; i++)
        {
            var item = serializer.Read(null, true);
            // If the new instance is not an IList, each item is still read, which moves the reader
            // past it, but it is not stored.
            builder?.Add(item);
        }
        return instance;
    }

    protected override void Write(InternalBinarySerializer serializer, BinaryDataWriter writer, TCollection value)
    {
        var collection = value as System.Collections.ICollection;
        // A value that is not an ICollection is written as count 0 with no items.
        writer.WritePackedUInt32((uint)(collection == null ? 0 : collection.Count));

        if (collection != null)
        {
            foreach (var item in collection)
            {
                serializer.Write(item, true);
            }
        }
    }
}
