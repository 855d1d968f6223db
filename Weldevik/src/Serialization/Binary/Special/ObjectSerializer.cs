/*
 * Serializes ordinary objects member by member, with reference tracking through
 * serializer.Container. Once the container reports a non-zero shared reference id, only that id is
 * written. Otherwise Write writes the instance id and then the object's ReadWriteMembers from
 * SerializationMetaModel, in order and with type information, between the OnSerializing and
 * OnSerialized callbacks. Read wraps its member reads in OnDeserializing and OnDeserialized in the
 * same way.
 */
using System;
using System.Runtime.Serialization;
using Weldevik.IO;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Binary.Special;

/// <summary>
/// Represents the serializer for all objects which aren't marked by <see cref="ISerializable"/>.
/// </summary>
/// <typeparam name="T">The type of serialized objects.</typeparam>
internal class ObjectSerializer<T> : BaseSpecialSerializer<T>
{
    #region BaseSpecialSerializer

    protected override T Read(InternalBinarySerializer serializer, DataReader reader)
    {
        Type type = typeof(T);

        UInt64 instanceId = reader.ReadPackedUInt64();

        // A non-zero id returns the instance already held by the container, and no members are
        // read.
        if (instanceId > 0)
        {
            return (T)serializer.Container.GetInstance(instanceId);
        }

        UInt64 sharedReferenceId = reader.ReadPackedUInt64();
        SerializationMetaType metaType = SerializationMetaModel.Default.GetMetaType(type);
        T value = (T)CreateInstance(type);
        // The new instance is registered before its members are read, so a nested read that looks
        // up this id finds it.
        serializer.Container.Add(value, sharedReferenceId);
        StreamingContext context = CreateStreamingContext();
        metaType.OnDeserializing(context, value);

        foreach (SerializationMetaMember member in metaType.ReadWriteMembers)
        {
            Object memberValue = serializer.Read(member.MemberType, true);
            member.SetValue(value, memberValue);
        }

        metaType.OnDeserialized(context, value);

        return value;
    }

    protected override void Write(InternalBinarySerializer serializer, DataWriter writer, T value)
    {
        Type type = value.GetType();
        SerializationMetaType metaType = SerializationMetaModel.Default.GetMetaType(type);
        serializer.Container.AddInstance(value, out UInt64 instanceId, out UInt64 sharedReferenceId);

        writer.WritePackedUInt64(sharedReferenceId);

        // With a non-zero shared reference id, nothing else about the object is written.
        if (sharedReferenceId > 0)
        {
            return;
        }

        writer.WritePackedUInt64(instanceId);

        StreamingContext context = CreateStreamingContext();
        metaType.OnSerializing(context, value);

        foreach (SerializationMetaMember member in metaType.ReadWriteMembers)
        {
            Object memberValue = member.GetValue(value);
            serializer.Write(memberValue, true);
        }

        metaType.OnSerialized(context, value);
    }

    #endregion
}
