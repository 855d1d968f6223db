using System;

namespace Weldevik.Serialization;

/// <summary>Represents a base class for enabling converting of a custom value to a string or to byte array.</summary>
/// <typeparam name="T">The type of converting value.</typeparam>
public abstract class SerializationConverter<T> : IStringConverter, IByteArrayConverter
{
	#region Explict IStringConverter

	/// <summary>Gets the object type used for converting.</summary>
	Type IStringConverter.Type { get => typeof(T); }

	/// <summary>Method is called during deserialization to convert a string to an instance.</summary>
	/// <param name="value">The string to convert.</param>
	/// <returns>The converted instance.</returns>
	object? IStringConverter.FromString(string value)
	{
		// A value type T is boxed on return to the object-typed interface.
		return FromString(value);
	}

	/// <summary>Method is called during serialization to convert an instance to a string.</summary>
	/// <param name="value">The instance to convert.</param>
	/// <returns>The converted string.</returns>
	string IStringConverter.ToString(object value)
	{
		// The cast throws InvalidCastException if the serializer passes a value that is not a T.
		return ToString((T)value);
	}

	#endregion

	#region Explict IByteArrayConverter

	/// <summary>Gets the object type used for converting.</summary>
	Type IByteArrayConverter.Type { get => typeof(T); }

	/// <summary>Method is called during deserialization to convert a byte array to an instance.</summary>
	/// <param name="value">The byte array to convert.</param>
	/// <returns>The converted instance.</returns>
	object? IByteArrayConverter.FromByteArray(byte[] value)
	{
		return FromByteArray(value);
	}

	/// <summary>Method is called during serialization to convert an instance to a byte array.</summary>
	/// <param name="value">The instance to convert.</param>
	/// <returns>The converted byte array.</returns>
	byte[] IByteArrayConverter.ToByteArray(object value)
	{
		// Same cast as in the string path: a value of another type throws before ToByteArray runs.
		return ToByteArray((T)value);
	}

	#endregion

	/// <summary>Method is called during deserialization to convert a string to an instance.</summary>
	/// <param name="value">The string to convert.</param>
	/// <returns>The converted instance.</returns>
	protected abstract T FromString(string value);

	/// <summary>Method is called during serialization to convert an instance to a string.</summary>
	/// <param name="value">The instance to convert.</param>
	/// <returns>The converted string.</returns>
	protected abstract string ToString(T value);

	/// <summary>Method is called during deserialization to convert a byte array to an instance.</summary>
	/// <param name="value">The byte array to convert.</param>
	/// <returns>The converted instance.</returns>
	protected abstract T FromByteArray(byte[] value);

	/// <summary>Method is called during serialization to convert an instance to a byte array.</summary>
	/// <param name="value">The instance to convert.</param>
	/// <returns>The converted byte array.</returns>
	protected abstract byte[] ToByteArray(T value);
}
