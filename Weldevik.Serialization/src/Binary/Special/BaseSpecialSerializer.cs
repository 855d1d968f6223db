/*
 * Adapts the untyped ISpecialSerializer calls to strongly typed Read and Write overrides, so each
 * subclass works only with its own T.
 */
namespace Weldevik.Serialization.Binary.Special;

using System;
using Weldevik.IO;
using Weldevik.Serialization.Internal;

internal abstract class BaseSpecialSerializer<T> : InternalSerializer, ISpecialSerializer
{
    protected abstract T Read(InternalBinarySerializer serializer, BinaryDataReader reader);

    protected abstract void Write(InternalBinarySerializer serializer, BinaryDataWriter writer, T value);

    object? ISpecialSerializer.Read(InternalBinarySerializer serializer, BinaryDataReader reader, Type type)
    {
        return Read(serializer, reader);
    }

    void ISpecialSerializer.Write(InternalBinarySerializer serializer, BinaryDataWriter writer, Type type, object? value)
    {
        // The Type argument is not used here; subclasses rely on T alone.
        Write(serializer, writer, (T)value!);
    }
}
