/*
 * Serializes a non-generic IDictionary as a packed entry count followed by each key and then its
 * value, always with type information. Read creates the dictionary and adds the pairs back in that
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Weldevik.IO;

namespace Weldevik.Serialization.Binary.Special;

/// <summary>
/// Represents the serializer for <see cref="IDictionary"/>.
/// </summary>
internal class DictionarySerializer<TDictionary> : BaseSpecialSerializer<TDictionary>
    where TDictionary : IDictionary
{
    #region BaseSpecialSerializer

    protected override TDictionary Read(InternalBinarySerializer serializer, DataReader reader)
    {
        TDictionary dictionary = CreateInstance<TDictionary>();
        UInt32 count = reader.ReadPackedUInt32();

        for (Int32 i = 0; i < count; i++)
        {
            // No expected type is passed, so each key and value is read from its own encoded type.
            Object key = serializer.Read(default, true);
            Object value = serializer.Read(default, true);
            dictionary.Add(key, value);
        }

        return dictionary;
    }

    protected override void Write(InternalBinarySerializer serializer, DataWriter writer, TDictionary value)
    {
        writer.WritePackedUInt32((UInt32)value.Count);

        foreach (DictionaryEntry item in value)
        {
            Object key = item.Key;
            serializer.Write(key, true);

            Object itemValue = item.Value;
            serializer.Write(itemValue, true);
        }
    }

    #endregion
}
