/*
 * Wraps a single immutable bool as a JSON value, with two shared instances, value equality and
 * conversions to and from bool.
 */
using System;

namespace Weldevik.Serialization.Json;

public class JsonBoolean : JsonValue, IEquatable<JsonBoolean> {
	public static readonly JsonBoolean False = new JsonBoolean(false);
	public static readonly JsonBoolean True  = new JsonBoolean(true);

	private readonly bool _value;

	public JsonBoolean(bool value) {
		_value = value;
	}

	public bool Value                                                                 => _value;
	/// <summary>
	/// A null JsonBoolean converts to false rather than throwing.
	/// </summary>
	public static implicit operator bool(JsonBoolean? value)                          => value?._value ?? false;
	/// <summary>
	/// Always allocates a new instance rather than returning True or False; equality is by value,
	/// so either way the results compare equal.
	/// </summary>
	public static explicit operator JsonBoolean(bool value)                           => new JsonBoolean(value);
	public bool Equals(JsonBoolean? other)                                            => ReferenceEquals(this, other) ? true : other != null && _value == other._value;
	public override bool Equals(object? obj)                                          => Equals(obj as JsonBoolean);
	public override int GetHashCode()                                                 => _value.GetHashCode();
	public override object ToObject()                                                 => _value;
	/// <summary>
	/// Writes the lowercase JSON literals.
	/// </summary>
	internal override string Format(JsonSerializationOptions options, int level)      => _value ? "true" : "false";
}
