/*
 * Serializes ISerializable objects through SerializationInfo. Write calls GetObjectData and writes
 * the member count, then each entry's name and its value with type information. Read rebuilds a
 * SerializationInfo from the same pairs and passes it to CreateInstance to build the object.
 */
using System;
using System.Runtime.Serialization;
using Weldevik.IO;

namespace Weldevik.Serialization.Binary.Special;

/// <summary>
/// Represents a serializer for <see cref="ISerializable"/>.
/// </summary>
/// <typeparam name="TSerializable">The type of the <see cref="ISerializable"/>.</typeparam>
internal class SerializableSerializer<TSerializable> : BaseSpecialSerializer<TSerializable>
    where TSerializable : ISerializable
{
    #region BaseSpecialSerializer

    protected override TSerializable Read(InternalBinarySerializer serializer, DataReader reader)
    {
        Type type = typeof(TSerializable);
        UInt32 count = reader.ReadPackedUInt32();
        // An empty SerializationInfo for the target type collects the pairs before any instance
        // exists.
        SerializationInfo info = CreateSerializationInfo(type);

        for (Int32 i = 0; i < count; i++)
        {
            String name = reader.ReadString();
            Object value = serializer.Read(default, true);
            info.AddValue(name, value);
        }

        return (TSerializable)CreateInstance(type, info);
    }

    protected override void Write(InternalBinarySerializer serializer, DataWriter writer, TSerializable value)
    {
        SerializationInfo info = CreateSerializationInfo(typeof(TSerializable));
        StreamingContext context = CreateStreamingContext();
        value.GetObjectData(info, context);

        // MemberCount matches the number of entries the enumerator yields, so Read's loop consumes
        // exactly the pairs written here.
        Int32 count = info.MemberCount;
        writer.WritePackedUInt32((UInt32)count);

        SerializationInfoEnumerator enumerator = info.GetEnumerator();

        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            writer.WriteString(entry.Name);
            serializer.Write(entry.Value, true);
        }
    }

    #endregion
}
