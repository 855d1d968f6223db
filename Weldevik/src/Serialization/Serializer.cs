using System;
using System.IO;
using Weldevik.Diagnostics;

namespace Weldevik.Serialization;
/// <summary>
/// The public Read and Write methods check arguments and settle the type, then hand off to ReadCore
/// and WriteCore.
/// </summary>
public abstract class Serializer
{
    /// <summary>
    /// Read the serialized data from the stream, and then deserialize.
    /// </summary>
    protected abstract object ReadCore(Stream stream, Type type);
    /// <summary>
    /// Serialize and then write to the stream.
    /// </summary>
    protected abstract void WriteCore(Stream stream, Type type, object instance);

    /// <summary>
    /// Read the serialized data from the stream, and then deserialize to instance of specified type.
    /// </summary>
    /// <typeparam name="T">The type of deserialized instance.</typeparam>
    /// <param name="stream">The stream to read from.</param>
    /// <returns>The deserialized instance.</returns>
    /// <exception cref="ObjectDisposedException">The stream has been closed.</exception>
    public T Read<T>(Stream stream)
    {
        // The cast throws InvalidCastException when ReadCore returns an object not assignable to
        // T. A null result with a value-type T throws NullReferenceException.
        return (T)Read(stream, typeof(T));
    }

    /// <summary>
    /// Read the serialized data from the stream, and then deserialize to instance of specified type.
    /// </summary>
    /// <param name="stream">The stream to read from.</param>
    /// <param name="type">The specified type of deserialized instance.</param>
    /// <returns>The deserialized instance.</returns>
    /// <exception cref="ObjectDisposedException">The stream has been closed.</exception>
    public object Read(Stream stream, Type type)
    {
        // Arguments are checked here so ReadCore implementations get a non-null stream and type.
        Checks.CheckArgNotNull(stream, "stream");
        Checks.CheckArgNotNull(type, "type");

        return ReadCore(stream, type);
    }

    /// <summary>
    /// Serialize the instance, and then write to the stream.
    /// </summary>
    /// <typeparam name="T">The type of serialized instance.</typeparam>
    /// <param name="stream">The stream to write to.</param>
    /// <param name="instance">The instance to be serialized.</param>
    public void Write<T>(Stream stream, T instance)
    {
        // typeof(T) is used only when instance is null. Otherwise the runtime type wins.
        Write(stream, typeof(T), instance);
    }

    /// <summary>
    /// Serialize the instance, and then write to the stream.
    /// </summary>
    /// <param name="stream">The stream to write to.</param>
    /// <param name="type">The type of serialized instance.</param>
    /// <param name="instance">The instance to be serialized.</param>
    public void Write(Stream stream, System.Type type, object instance)
    {
        Checks.CheckArgNotNull(stream, "stream");
        Checks.CheckArgNotNull(type, "type");

        // The runtime type of a non-null instance replaces the declared type, so WriteCore sees a
        // derived type rather than the declared one. Only for null is the declared type passed on.
        Type instanceType = (instance != null ? instance.GetType() : type);
        WriteCore(stream, instanceType, instance);
    }
}
