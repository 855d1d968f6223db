using System;
using Weldevik.IO;

namespace Weldevik.Serialization.Binary.Special;

/// <summary>
/// Represents an abstract base for serializers working with specific (not common) types.
/// </summary>
/// <typeparam name="T">The type of a serialized instance.</typeparam>
internal abstract class BaseSpecialSerializer<T> : BaseSerializer, ISpecialSerializer
{
    #region BaseSpecialSerializer<T>

    /// <summary>
    /// When deriving in a concrete class, reconstructs the serialized object.
    /// </summary>
    /// <param name="serializer">The serializer to read the inner types.</param>
    /// <param name="reader">The binary reader.</param>
    protected abstract T Read(InternalBinarySerializer serializer, DataReader reader);

    /// <summary>
    /// When deriving in a concrete class, serializes the specified object.
    /// </summary>
    /// <param name="serializer">The serializer to write the inner types.</param>
    /// <param name="writer">The binary writer.</param>
    /// <param name="value">The value to be serialized.</param>
    protected abstract void Write(InternalBinarySerializer serializer, DataWriter writer, T value);

    #endregion

    #region ISpecialSerializer

    /// <summary>
    /// The type argument is not used; T alone decides how the value is read.
    /// </summary>
    Object ISpecialSerializer.Read(InternalBinarySerializer serializer, DataReader reader, Type type)
    {
        return Read(serializer, reader);
    }

    void ISpecialSerializer.Write(InternalBinarySerializer serializer, DataWriter writer, Type type, Object value)
    {
        // A value that is not a T fails this cast; null passes only when T is a reference or
        // nullable type.
        Write(serializer, writer, (T)value);
    }

    #endregion
}
