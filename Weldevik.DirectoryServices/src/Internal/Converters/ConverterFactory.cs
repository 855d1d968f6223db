/*
 * Picks and caches the converter for a member's CLR type. Nullable and enum types get a wrapper
 * around the converter for their underlying type, obtained by a recursive call into Create. The
 * supported scalar types get their own converter, and any other type maps to null. Results are
 * cached per type for the process, null included, so an unsupported type fails again on every
 * later request.
 */
using System;
using System.Collections.Concurrent;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.Internal;

namespace Weldevik.DirectoryServices.Internal.Converters;

internal static class ConverterFactory
{
    /// <summary>
    /// Holds one converter per CLR type, shared by all members of that type; under contention
    /// GetOrAdd may run the factory more than once but keeps a single result.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, IConverter?> _converters =
        new ConcurrentDictionary<Type, IConverter?>();

    internal static IConverter Create(DirectoryMetaMember dataMember, Type type, Exception? exceptionToThrowIfNotFound)
    {
        var converter = _converters.GetOrAdd(type, _ => CreateConverterCore(dataMember, type));
        if (converter is null)
        {
            throw exceptionToThrowIfNotFound ?? Errors.InvalidAccessorType(dataMember, type);
        }

        return converter;
    }

    private static IConverter? CreateConverterCore(DirectoryMetaMember dataMember, Type type)
    {
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            var underlyingType = Nullable.GetUnderlyingType(type)!;
            // If T has no converter, the nested Create throws InvalidNullableType instead of
            // InvalidAccessorType; for int? the result is a NullableConverter<int> wrapping the
            // int converter.
            var underlyingConverter =
                Create(dataMember, underlyingType, Errors.InvalidNullableType(dataMember, underlyingType));
            return (IConverter)Activation.CreateInstance(typeof(NullableConverter<>).MakeGenericType(underlyingType),
                underlyingConverter)!;
        }

        if (type.IsEnum)
        {
            var underlyingType = Enum.GetUnderlyingType(type);
            var underlyingConverter =
                Create(dataMember, underlyingType, Errors.InvalidEnumType(dataMember, underlyingType));
            // The wrapper is generic over the enum type itself, while its inner converter handles
            // the underlying integral type.
            return (IConverter)Activation.CreateInstance(typeof(EnumConverter<>).MakeGenericType(type),
                underlyingConverter)!;
        }

        if (type == typeof(string))
        {
            return new StringConverter();
        }

        if (TypeHelper.IsIntegerNumber(type))
        {
            return (IConverter)Activation.CreateInstance(typeof(IntegerNumberConverter<>).MakeGenericType(type))!;
        }

        if (type == typeof(byte[]))
        {
            return new ByteArrayConverter();
        }

        if (type == typeof(bool))
        {
            return new BooleanConverter();
        }

        if (type == typeof(char))
        {
            return new CharConverter();
        }

        if (type == typeof(DateTime))
        {
            return new DateTimeConverter();
        }

        if (type == typeof(Guid))
        {
            return new GuidConverter();
        }

        if (type == typeof(SecurityIdentifier))
        {
            return new SecurityIdentifierConverter();
        }

        return null;
    }
}
