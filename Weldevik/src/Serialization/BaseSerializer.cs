/*
 * Supplies static helpers for serializer subclasses: object creation through Activator,
 * construction of SerializationInfo and StreamingContext, and type-name conversion that forwards
 * to Utils.SerializationHelper along with the optional binder. CreateInstance(Type,
 * SerializationInfo) rebuilds an object by calling its (SerializationInfo, StreamingContext)
 * constructor, public or non-public, with a context built by CreateStreamingContext.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Weldevik.Serialization;

internal abstract class BaseSerializer
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected static object CreateInstance(Type type)
	{
		return Activator.CreateInstance(type);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected static T CreateInstance<T>()
	{
		return Activator.CreateInstance<T>();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected static SerializationInfo CreateSerializationInfo(Type type)
	{
		return new SerializationInfo(type, new FormatterConverter());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected static StreamingContext CreateStreamingContext()
	{
		return new StreamingContext(StreamingContextStates.All);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected static string TypeToString(SerializationBinder? binder, Type type)
	{
		return Utils.SerializationHelper.TypeToString(type, binder);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected static Type? StringToType(SerializationBinder? binder, string? fullTypeName, Type? defaultType)
	{
		return Utils.SerializationHelper.StringToType(fullTypeName, defaultType, binder);
	}

	protected static object CreateInstance(Type type, SerializationInfo serializationInfo)
	{
		// Only an instance constructor whose parameters are exactly these two types, in this
		// order, matches.
		ConstructorInfo? constructorInfo = type.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[]
		{
			typeof(SerializationInfo),
			typeof(StreamingContext),
		}, null);

		if(constructorInfo != null)
		{
			return constructorInfo.Invoke(new object[] { serializationInfo, CreateStreamingContext() });
		}
		// A type without that constructor fails here instead of falling back to Activator.
		throw new MissingMethodException($"Constructor(SerializationInfo,StreamingContext) on type '{type}' not found.");
	}
}
