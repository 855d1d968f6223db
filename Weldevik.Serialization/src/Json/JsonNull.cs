/*
 * Represents JSON null; Equals treats every JsonNull as equal to every other, and the hash code is
 * a constant zero to match.
 */
using System;

namespace Weldevik.Serialization.Json;

public class JsonNull : JsonValue, IEquatable<JsonNull> {
	public static readonly JsonNull Value = new JsonNull();

	public bool Equals(JsonNull? other) => true;

	public override bool   Equals(object? obj) => obj is JsonNull;
	public override int    GetHashCode()       => 0;
	/// <summary>
	/// ToString gives an empty string, while Format writes the literal null.
	/// </summary>
	public override string ToString()          => string.Empty;
	public override object?  ToObject()  => null;
	internal override string Format(JsonSerializationOptions options, int level) => "null";
}
