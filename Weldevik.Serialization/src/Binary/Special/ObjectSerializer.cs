/*
 * Writes and reads an object as a reference ID and then, only when that ID is zero, an instance ID
 * followed by the values of its readable and writable metadata members. The shared Container maps
 * IDs to instances, so a repeated object is written once and comes back as the same instance.
 * Callbacks from the metadata type run before and after the members on both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Weldevik.IO;
using Weldevik.Serialization.Internal;
using Weldevik.Serialization.Metadata;

namespace Weldevik.Serialization.Binary.Special
{
    internal class ObjectSerializer<T> : BaseSpecialSerializer<T>
    {
        protected override T? Read(InternalBinarySerializer serializer, BinaryDataReader reader)
        {
            Type objectType = typeof(T);

            ulong refID = reader.ReadPackedUInt64();

            // A nonzero reference points to an instance already registered earlier in the stream.
            if (refID > 0)
                return (T)serializer.Container.GetInstance(refID);

            ulong id = reader.ReadPackedUInt64();

            SerializationMetaType? metaType = SerializationMetaModel.Default.GetMetaType(objectType);

            object instance = InternalSerializer.CreateInstance(objectType);

            // The instance is registered before its members are read, so a member that refers back
            // to this object resolves to it.
            serializer.Container.Add(instance, id);

            StreamingContext context = InternalSerializer.CreateStreamingContext();
            metaType?.OnDeserializing(context, instance);

            foreach (SerializationMetaMember member in GetSupportedMembers(metaType))
            {
                object? memberValue = serializer.Read(member.MemberType, true);
                member.SetValue(ref instance, memberValue);
            }

            metaType?.OnDeserialized(context, instance);

            return (T)instance;
        }

        protected override void Write(InternalBinarySerializer serializer, BinaryDataWriter writer, T value)
        {
            Type objectType = value.GetType();

            SerializationMetaType? metaType = SerializationMetaModel.Default.GetMetaType(objectType);

            serializer.Container.AddInstance(value, out ulong id, out ulong refID);

            writer.WritePackedUInt64(refID);

            // A nonzero refID alone ends the record, matching the early return in Read.
            if (refID > 0)
                return;

            writer.WritePackedUInt64(id);

            StreamingContext context = InternalSerializer.CreateStreamingContext();
            metaType?.OnSerializing(context, value);

            foreach (SerializationMetaMember member in GetSupportedMembers(metaType))
            {
                object? memberValue = member.GetValue(value);
                serializer.Write(memberValue, true);
            }

            metaType?.OnSerialized(context, value);
        }

        /// <summary>
        /// Read and Write both take members through this filter, so the order and count of members
        /// stay in step.
        /// </summary>
        private static IEnumerable<SerializationMetaMember> GetSupportedMembers(SerializationMetaType metaType)
        {
            return metaType.Members.Where(x => x.CanRead && x.CanWrite);
        }
    }
}
