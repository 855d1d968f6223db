using System;
using System.Collections.Concurrent;
using Weldevik.Diagnostics;

namespace Weldevik.Serialization;

/// <summary>Provides methods for a converters.</summary>
public static class SerializationEnvironment
{
	// ReSharper disable InconsistentNaming
	private static readonly ConcurrentDictionary<Type, IStringConverter> _stringConverters = new ConcurrentDictionary<Type, IStringConverter>();
	/// <summary>
	/// Both tables are static and process-wide, so registrations affect every serializer instance
	/// and concurrent access is supported.
	/// </summary>
	private static readonly ConcurrentDictionary<Type, IByteArrayConverter> _byteArrayConverters = new ConcurrentDictionary<Type, IByteArrayConverter>();
	// ReSharper restore InconsistentNaming

	/// <summary>Registers the converter for <see cref="string"/> or/and <see cref="byte"/>[].</summary>
	/// <param name="instance">The converter <see cref="IStringConverter"/> or <see cref="IByteArrayConverter"/>.</param>
	/// <exception cref="System.ArgumentNullException">The instance is null.</exception>
	public static void RegisterConverter(object instance)
	{
		Checks.CheckArgNotNull(instance, nameof(instance));

		if(instance is IStringConverter stringConverter)
		{
			// Registering a second converter for the same Type replaces the earlier one; the last
			// registration wins.
			_stringConverters[stringConverter.Type] = stringConverter;
		}

		// Not an else branch: one object implementing both interfaces is registered in both
		// tables.
		if(instance is IByteArrayConverter byteArrayConverter)
		{
			_byteArrayConverters[byteArrayConverter.Type] = byteArrayConverter;
		}
	}

	internal static IStringConverter? GetStringConverter(Type type)
	{
		// Lookup is by the exact Type, so a converter for a base type is not used for derived
		// types.
		return _stringConverters.TryGetValue(type, out IStringConverter? converter)
			? converter
			: null;
	}

	internal static IByteArrayConverter? GetByteArrayConverter(Type type)
	{
		return _byteArrayConverters.TryGetValue(type, out IByteArrayConverter? converter)
			? converter
			: null;
	}
}
