using System;
using System.IO;
using Weldevik.Diagnostics;

namespace Weldevik.Serialization;

/// <summary>Provides methods for serializing or deserializing an object in binary form.</summary>
public abstract class BinarySerializer : Serializer
{
	/// <summary>Deserializes an object, or an object graph, from a byte array.</summary>
	/// <typeparam name="T">The type of the new object.</typeparam>
	/// <param name="buffer">The byte array used to create the object.</param>
	/// <returns>The deserialized object.</returns>
	public T ReadFromByteArray<T>(byte[] buffer)
	{
		// A null result cast to a non-nullable value type T throws here.
		return (T)ReadFromByteArray(typeof(T), buffer);
	}

	/// <summary>Deserializes an object, or an object graph, from a byte array.</summary>
	/// <param name="type">The type of the object to be deserialized.</param>
	/// <param name="buffer">The byte array used to create the object.</param>
	/// <returns>The deserialized object.</returns>
	public object ReadFromByteArray(Type type, byte[] buffer)
	{
		Checks.CheckArgNotNull(type, nameof(type));
		Checks.CheckArgNotNull(buffer, nameof(buffer));

		using MemoryStream stream = new MemoryStream(buffer);
		{
			// The stream reads from the caller's buffer as given, so the caller must not change
			// that array while this runs.
			object result = Read(stream, type);
			return result;
		}
	}

	/// <summary>Serializes an object, or object graph, to a byte array.</summary>
	/// <typeparam name="T">The type of the object that is stored to a byte array.</typeparam>
	/// <param name="instance">The object to serialize.</param>
	/// <returns>A byte array with the serialized data.</returns>
	public byte[] WriteToByteArray<T>(T instance)
	{
		return WriteToByteArray(typeof(T), instance);
	}

	/// <summary>Serializes an object, or object graph, to a byte array.</summary>
	/// <param name="type">The type of the object that is stored to a byte array.</param>
	/// <param name="instance">The object to serialize.</param>
	/// <returns>A byte array with the serialized data.</returns>
	public byte[] WriteToByteArray(Type type, object? instance)
	{
		Checks.CheckArgNotNull(type, nameof(type));

		using MemoryStream stream = new MemoryStream();
		// The type passed in is handed to Write along with the instance; a null instance is
		// allowed and is still passed through.
		Write(stream, type, instance);
		// ToArray copies only the written length, not the stream's internal capacity, so the
		// result holds no trailing zero padding.
		return stream.ToArray();
	}
}
