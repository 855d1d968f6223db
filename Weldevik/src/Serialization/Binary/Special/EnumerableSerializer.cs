/*
 * Serializes a non-generic IEnumerable as a packed count followed by each item with its type.
 * Items are written only for values that implement ICollection; for any other value the count is
 * 0. On Read, the items are added only if the new collection is an IList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Weldevik.IO;

namespace Weldevik.Serialization.Binary.Special;

/// <summary>
/// Represents the serializer for <see cref="IEnumerable"/>.
/// </summary>
internal class EnumerableSerializer<TCollection> : BaseSpecialSerializer<TCollection>
    where TCollection : IEnumerable
{
    #region BaseSpecialSerializer

    protected override TCollection Read(InternalBinarySerializer serializer, DataReader reader)
    {
        TCollection collection = CreateInstance<TCollection>();
        IList list = collection as IList;
        UInt32 count = reader.ReadPackedUInt32();

        for (Int32 i = 0; i < count; i++)
        {
            // Each item is read even when it is not added, so the reader still ends past the whole
            // item list.
            Object item = serializer.Read(default, true);

            if (list != null)
            {
                list.Add(item);
            }
        }

        return collection;
    }

    protected override void Write(InternalBinarySerializer serializer, DataWriter writer, TCollection value)
    {
        ICollection collection = value as ICollection;
        writer.WritePackedUInt32((UInt32)(collection == null ? 0 : collection.Count));

        if (collection != null)
        {
            foreach (Object item in collection)
            {
                serializer.Write(item, true);
            }
        }
    }

    #endregion
}
