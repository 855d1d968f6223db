using System;
using System.IO;
using System.Text;
using Weldevik.Serialization.Json;

namespace Weldevik.Serialization;

/// <summary>Provides methods of serialization or deserialization of objects to/from JSON format.</summary>
public class JsonSerializer : TextSerializer
{
	private readonly JsonSerializationOptions _options;

	/// <summary>Initializes a new instance of the <see cref="Weldevik.Serialization.JsonSerializer"/> class.</summary>
	public JsonSerializer()
		: this((JsonSerializationOptions?)null)
	{ }

	/// <summary>Initializes a new instance of the <see cref="Weldevik.Serialization.JsonSerializer"/> class.</summary>
	/// <param name="options">The <see cref="Weldevik.Serialization.JsonSerializationOptions"/>.</param>
	public JsonSerializer(JsonSerializationOptions? options)
		: base(options?.Encoding ?? Encoding.UTF8)
	{
		// With no options, the printable format is used; the encoding in the base call falls back
		// to UTF-8 on its own.
		_options = options ?? JsonSerializationOptions.CreatePrintableFormat();
	}

	/// <summary>This method should be redefined in a descendant of the <see cref="Weldevik.Serialization.TextSerializer"/> class.</summary>
	/// <param name="type">The optional type to be deserialized.</param>
	/// <param name="textReader">The destination text reader.</param>
	/// <returns>The deserialized object.</returns>
	protected override object? ReadCore(Type? type, TextReader textReader)
	{
		// The whole JSON document is parsed before conversion starts, so malformed text fails
		// before any object is built.
		JsonValue json = JsonValue.Load(textReader, _options);

		// The type may be null here; FromJson receives it as given.
		object? instance = JsonConvert.FromJson(type, json, _options);
		return instance;
	}

	/// <summary>This method should be redefined in a descendant of the <see cref="Weldevik.Serialization.TextSerializer"/> class.</summary>
	/// <param name="type">The type to be used for serializing.</param>
	/// <param name="textWriter">The destination text writer.</param>
	/// <param name="instance">The object to serialize.</param>
	protected override void WriteCore(Type type, TextWriter textWriter, object? instance)
	{
		JsonValue json = JsonConvert.ToJson(type, instance, _options);
		json.Save(textWriter, _options);
	}
}
