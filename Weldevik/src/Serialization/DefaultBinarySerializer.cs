using System;
using System.IO;
using Weldevik.Serialization.Binary;

namespace Weldevik.Serialization;

/// <summary>Provides methods for serializing or deserializing an object in binary form.</summary>
public class DefaultBinarySerializer : BinarySerializer
{
	private readonly BinarySerializationOptions _options;

	/// <summary>Initializes a new instance of the <see cref="Weldevik.Serialization.DefaultBinarySerializer"/> class.</summary>
	public DefaultBinarySerializer()
		: this((BinarySerializationOptions?)null)
	{ }

	/// <summary>Initializes a new instance of the <see cref="Weldevik.Serialization.DefaultBinarySerializer"/> class.</summary>
	/// <param name="options">The <see cref="Weldevik.Serialization.BinarySerializationOptions"/>.</param>
	public DefaultBinarySerializer(BinarySerializationOptions? options)
	{
		// With no options given, a default BinarySerializationOptions is used, so _options is
		// never null.
		_options = options ?? new BinarySerializationOptions();
	}

	/// <summary>This method should be redefined in the descendant class.</summary>
	/// <param name="stream">The stream to be used for reading.</param>
	/// <param name="type">The type to be deserialized.</param>
	/// <returns>The deserialized object.</returns>
	protected override object? ReadCore(Stream stream, Type type)
	{
		// Each read builds its own internal serializer over the given stream, so no state carries
		// over between calls.
		InternalBinarySerializer internalSerializer = new InternalBinarySerializer(stream, _options);

		object? result = internalSerializer.Read(type);
		return result;
	}

	/// <summary>This method should be redefined in the descendant class.</summary>
	/// <param name="stream">The destination stream.</param>
	/// <param name="type">The type to be serialized.</param>
	/// <param name="instance">The object to serialize.</param>
	protected override void WriteCore(Stream stream, Type type, object? instance)
	{
		InternalBinarySerializer internalSerializer = new InternalBinarySerializer(stream, _options);

		// Only the instance reaches the internal writer; the declared type argument is not passed
		// on.
		internalSerializer.Write(instance);
	}
}
