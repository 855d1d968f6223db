/*
 * Serializes an IDictionary<TKey,TValue> as a packed count, a key-type flag, a value-type flag,
 * and then alternating keys and values. Write buffers the entries first so both flags reflect
 * every entry before any entry is written. Read uses the flags to decide whether each key or value
 * carries its own type or is read as TKey or TValue.
 */
using System;
using System.Collections.Generic;
using Weldevik.IO;

namespace Weldevik.Serialization.Binary.Special;

/// <summary>
/// Represents the serializer for <see cref="IDictionary{TKey, TValue}"/>.
/// </summary>
internal class DictionarySerializer<TDictionary, TKey, TValue> : BaseSpecialSerializer<TDictionary>
    where TDictionary : IDictionary<TKey, TValue>
{
    #region BaseSpecialSerializer

    protected override TDictionary Read(InternalBinarySerializer serializer, DataReader reader)
    {
        TDictionary dictionary = CreateInstance<TDictionary>();
        Type keyType = typeof(TKey);
        Type valueType = typeof(TValue);
        UInt32 count = reader.ReadPackedUInt32();
        // These flags are read after the count and in key-then-value order, matching the order in
        // which Write emits them.
        Boolean encodeKeyType = reader.ReadBoolean();
        Boolean encodeValueType = reader.ReadBoolean();

        for (Int32 i = 0; i < count; i++)
        {
            TKey key = (TKey)serializer.Read(keyType, encodeKeyType);
            TValue value = (TValue)serializer.Read(valueType, encodeValueType);
            dictionary.Add(key, value);
        }

        return dictionary;
    }

    protected override void Write(InternalBinarySerializer serializer, DataWriter writer, TDictionary value)
    {
        Type keyType = typeof(TKey);
        Type valueType = typeof(TValue);
        writer.WritePackedUInt32((UInt32)value.Count);
        Boolean encodeKeyType = false;
        Boolean encodeValueType = false;

        List<Tuple<TKey, TValue>> dictionary = new List<Tuple<TKey, TValue>>();

        foreach (KeyValuePair<TKey, TValue> item in value)
        {
            Tuple<TKey, TValue> tuple = new Tuple<TKey, TValue>(item.Key, item.Value);
            dictionary.Add(tuple);

            encodeKeyType |= tuple.Item1?.GetType() != keyType;
            // For a Dictionary<String, Object> holding the value 5, Int32 differs from Object, so
            // the value flag becomes true. A null key or null value also sets its flag.
            encodeValueType |= tuple.Item2?.GetType() != valueType;
        }

        writer.WriteBoolean(encodeKeyType);
        writer.WriteBoolean(encodeValueType);

        foreach (Tuple<TKey, TValue> tuple in dictionary)
        {
            serializer.Write(tuple.Item1, encodeKeyType);
            serializer.Write(tuple.Item2, encodeValueType);
        }
    }

    #endregion
}
