/*
 * Handles non-generic IDictionary values as a packed count followed by each entry's key and then
 * its value, every one written and read with its type encoded, since the dictionary gives no
 * static key or value type.
 */
namespace Weldevik.Serialization.Binary.Special;

using Weldevik.IO;
using Weldevik.Serialization.Internal;

internal class DictionarySerializer<TDictionary> : BaseSpecialSerializer<TDictionary>
    where TDictionary : System.Collections.IDictionary
{
    protected override TDictionary Read(InternalBinarySerializer serializer, BinaryDataReader reader)
    {
        // Entries are added one by one through IDictionary.Add, so a repeated key follows that
        // dictionary type's own Add behaviour.
        var instance = CreateInstance<TDictionary>();
        var count = reader.ReadPackedUInt32();
        for (var i = 0; i < (long)count; i++)
        {
            var key = serializer.Read(null, true);
            var value = serializer.Read(null, true);
            instance.Add(key!, value!);
        }
        return instance;
    }

    protected override void Write(InternalBinarySerializer serializer, BinaryDataWriter writer, TDictionary value)
    {
        writer.WritePackedUInt32((uint)value.Count);
        foreach (System.Collections.DictionaryEntry entry in value)
        {
            var key = entry.Key;
            serializer.Write(key, true);
            
            var obj = entry.Value;
            serializer.Write(obj, true);
        }
    }
}
