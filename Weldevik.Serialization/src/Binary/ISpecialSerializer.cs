/*
 * Reads or writes one value of a given type, using the serializer and the raw binary stream.
 */
using Weldevik.IO;

namespace Weldevik.Serialization.Binary;

internal interface ISpecialSerializer
{
    object? Read(InternalBinarySerializer serializer, BinaryDataReader reader, Type type);

    void Write(InternalBinarySerializer serializer, BinaryDataWriter writer, Type type, object value);
}
