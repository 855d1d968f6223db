/*
 * Serializes an ISerializable through a SerializationInfo: the writer stores the entry count
 * followed by each entry's name and value, and the reader rebuilds the info from those and creates
 * the instance from it. No reference IDs are kept, so the same instance reached twice is written
 * twice.
 */
using System;
using System.Runtime.Serialization;
using Weldevik.IO;
using Weldevik.Serialization.Internal;

namespace Weldevik.Serialization.Binary.Special
{
    internal class SerializableSerializer<TSerializable> : BaseSpecialSerializer<TSerializable>
        where TSerializable : ISerializable
    {
        protected override TSerializable Read(InternalBinarySerializer serializer, BinaryDataReader reader)
        {
            Type objectType = typeof(TSerializable);

            uint memberCount = reader.ReadPackedUInt32();
            SerializationInfo info = InternalSerializer.CreateSerializationInfo(objectType);

             for (int i = 0; i < memberCount; i++)
            {
                string memberName = reader.ReadString();
                // No declared type is known for an entry, so null is passed as the expected type.
                object? memberValue = serializer.Read(null, true);

                info.AddValue(memberName, memberValue);
            }

            return (TSerializable)InternalSerializer.CreateInstance(objectType, info);
        }

        protected override void Write(InternalBinarySerializer serializer, BinaryDataWriter writer, TSerializable value)
        {
            SerializationInfo info = InternalSerializer.CreateSerializationInfo(typeof(TSerializable));
            StreamingContext context = InternalSerializer.CreateStreamingContext();

            // For a null value, GetObjectData is skipped and a count of zero is written.
            value?.GetObjectData(info, context);

            int memberCount = info.MemberCount;
            writer.WritePackedUInt32((uint)memberCount);

            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                writer.WriteString(entry.Name);
                serializer.Write(entry.Value, true);
            }
        }
    }
}
