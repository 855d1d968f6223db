/*
 * Keeps a value together with its Type, storing the value as hex text made from the binary
 * serializer's bytes, so the data contract holds only the type and that text. The constructor
 * serializes right away, and Value turns the text back into an object on first read and keeps it
 * in _value. Equality and hashing compare only the hex text, so the recorded types are not
 * compared.
 */
using System;
using System.Runtime.Serialization;
using Weldevik.Diagnostics;
using Weldevik.Internal;

namespace Weldevik.Serialization.Utils;

[DataContract]
internal sealed class SerializableObject
{
	[DataMember(Name = "Type")]
	private readonly Type	_type;

	[DataMember(Name = "Value")]
	private readonly string _serializedValue;
	
	[NonSerialized]
	private object _value;

	public SerializableObject(Type type, object value) 
	{
		Checks.CheckArgNotNull(type, nameof(type));

		_type = type;

		// A null value leaves _serializedValue null, so Value returns null without calling the
		// serializer.
		if (value != null)
		{
			_serializedValue = SerializeToString(value);
		}
	}

	internal SerializableObject()
	{
	}

	public object Value
	{
		get
		{
			// A value that deserializes to null is not kept, so every read repeats the conversion.
			if (_value == null && _serializedValue != null)
			{
				_value = DeserializeFromString(_type, _serializedValue);
			}

			return _value;
		}
	}

	public override bool Equals(object obj)
	{
		if (!(obj is SerializableObject other))
		{
			return false;
		}

		return object.Equals(_serializedValue, other._serializedValue);
	}

	public override int GetHashCode()
	{
		return _serializedValue?.GetHashCode() ?? 0;
	}

	public override string ToString()
	{
		var value = Value;

		if (value == null)
		{
			return "<null>";
		}

		return value.ToString();
	}

	#region Private Methods

	private static string SerializeToString(object value)
	{
		var serializer = new DefaultBinarySerializer();
		var ba = serializer.WriteToByteArray<object>(value);
		
		return StringUtils.ToHexString(ba);
	}

	private static object? DeserializeFromString(Type type, string text)
	{
		var ba = StringUtils.FromHexString(text);
		var serializer = new DefaultBinarySerializer();
		
		return serializer.ReadFromByteArray(type, ba);
	}

	#endregion
}
