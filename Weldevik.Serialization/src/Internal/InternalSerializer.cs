/*
 * Provides shared static helpers for derived serializers: instance creation, construction of
 * objects from a SerializationInfo through their serialization constructor, and type-name
 * conversion through a SerializationBinder.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Weldevik.Internal;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Internal;

internal abstract class InternalSerializer
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static object? CreateInstance(Type type)
        => Weldevik.Internal.Activation.CreateInstance(type);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static T CreateInstance<T>()
        => Weldevik.Internal.Activation.CreateInstance<T>();

    /// <summary>
    /// Looks up a constructor taking (SerializationInfo, StreamingContext), public or non-public,
    /// and invokes it with the given info and a fresh context; a type without one gets
    /// MissingMethodException rather than a null result.
    /// </summary>
    protected static object CreateInstance(Type type, SerializationInfo serializationInfo) {
        var constructor = type.GetConstructor(
            BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance,
            null,
            new[] { typeof(SerializationInfo), typeof(StreamingContext) },
            null);
        if (constructor != null)
            return constructor.Invoke(new object[] { serializationInfo, CreateStreamingContext() });
        throw new MissingMethodException($"Constructor(SerializationInfo,StreamingContext) on type '{type}' not found.");
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static SerializationInfo CreateSerializationInfo(Type type)
        => new SerializationInfo(type, new FormatterConverter());

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static StreamingContext CreateStreamingContext()
        => new StreamingContext(StreamingContextStates.All);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static string TypeToString(SerializationBinder binder, Type type)
        => SerializationHelper.TypeToString(type, binder);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static Type StringToType(SerializationBinder binder, string fullTypeName, Type defaultType)
        => SerializationHelper.StringToType(fullTypeName, defaultType, binder);
}
