/*
 * Handles IDictionary<TKey, TValue> values. After the packed count come two flags, one for keys
 * and one for values, telling whether each key or value carries its own type. Write must therefore
 * scan all entries before writing any, and Read must take both flags before the first entry.
 */
namespace Weldevik.Serialization.Binary.Special;

using System;
using System.Collections.Generic;
using Weldevik.IO;
using Weldevik.Serialization.Internal;

internal class DictionarySerializer<TDictionary, TKey, TValue> : BaseSpecialSerializer<TDictionary>
    where TDictionary : System.Collections.Generic.IDictionary<TKey, TValue>
{
    protected override TDictionary Read(InternalBinarySerializer serializer, BinaryDataReader reader)
    {
        var instance = CreateInstance<TDictionary>();
        var keyType = typeof(TKey);
        var valueType = typeof(TValue);
        var count = reader.ReadPackedUInt32();
        var encodeKeyType = reader.ReadBoolean();
        var encodeValueType = reader.ReadBoolean();
        for (var i = 0; i < (long)count; i++)
        {
            var key = (TKey)serializer.Read(keyType, encodeKeyType)!;
            var value = (TValue)serializer.Read(valueType, encodeValueType)!;
            instance.Add(key, value);
        }
        return instance;
    }

    protected override void Write(InternalBinarySerializer serializer, BinaryDataWriter writer, TDictionary value)
    {
        var keyType = typeof(TKey);
        var valueType = typeof(TValue);

        writer.WritePackedUInt32((uint)value.Count);

        var encodeKeyType = false;
        var encodeValueType = false;

        // Entries are buffered so that the flags, which depend on every entry, can be written
        // ahead of them.
        var items = new List<Tuple<TKey, TValue>>();
        foreach (var kv in value)
        {
            var item = Tuple.Create(kv.Key, kv.Value);
            items.Add(item);

            // For Dictionary<object, string>, key 5 has runtime type Int32, not Object, so
            // encodeKeyType turns on; a null value also turns encodeValueType on, because
            // null?.GetType() is null.
            encodeKeyType |= item.Item1?.GetType() != keyType;
            encodeValueType |= item.Item2?.GetType() != valueType;
        }

        writer.WriteBoolean(encodeKeyType);
        writer.WriteBoolean(encodeValueType);

        foreach (var item in items)
        {
            serializer.Write(item.Item1, encodeKeyType);
            serializer.Write(item.Item2, encodeValueType);
        }
    }
}
