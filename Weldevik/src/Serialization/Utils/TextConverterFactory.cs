/*
 * Resolves an ITextConverter for a runtime type and caches it per type. The static constructor
 * fills a fixed table of converters for primitive-like and framework types. On a cache miss,
 * CreateConverterCore tries candidates in a fixed order: custom converter, interface rejection,
 * default table, Nullable, enum, Enumeration, Type, Expression, reflection members, arrays,
 * dictionaries, enumerables, ISerializable, then plain objects. The order decides overlaps. For
 * example, string implements IEnumerable<char> but is matched by the default table first, and a
 * dictionary is matched before the enumerable check.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Weldevik.Diagnostics;
using Weldevik.Serialization.TextConverters;

namespace Weldevik.Serialization.Utils;

internal static class TextConverterFactory
{
    #region Fields

    /// <summary>
    /// Shared by all callers. GetOrAdd can run the factory more than once under contention, but
    /// only one result is stored per type.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, ITextConverter> _converters;
    /// <summary>
    /// Written only during static construction, then only read. Add throws if the same type is
    /// registered twice.
    /// </summary>
    private static readonly Dictionary<Type, ITextConverter> _defaultConverters;

    #endregion

    #region Initialization

    static TextConverterFactory()
    {
        // Initialize fields ..............................

        _converters = new ConcurrentDictionary<Type, ITextConverter>();
        // Both dictionaries must exist before the registrations below run.
        _defaultConverters = new Dictionary<Type, ITextConverter>();

        // Methods ........................................

        RegisterDefaultConverter<sbyte, TextSByteConverter>();
        RegisterDefaultConverter<short, TextInt16Converter>();
        RegisterDefaultConverter<int, TextInt32Converter>();
        RegisterDefaultConverter<long, TextInt64Converter>();
        RegisterDefaultConverter<byte, TextByteConverter>();
        RegisterDefaultConverter<ushort, TextUInt16Converter>();
        RegisterDefaultConverter<uint, TextUInt32Converter>();
        RegisterDefaultConverter<ulong, TextUInt64Converter>();
        RegisterDefaultConverter<float, TextSingleConverter>();
        RegisterDefaultConverter<double, TextDoubleConverter>();
        RegisterDefaultConverter<decimal, TextDecimalConverter>();
        RegisterDefaultConverter<BigInteger, TextBigIntegerConverter>();
        RegisterDefaultConverter<Complex, TextComplexConverter>();
        RegisterDefaultConverter<string, TextStringConverter>();
        RegisterDefaultConverter<StringBuilder, TextStringBuilderConverter>();
        RegisterDefaultConverter<char, TextCharConverter>();
        RegisterDefaultConverter<bool, TextBooleanConverter>();
        RegisterDefaultConverter<DateTime, TextDateTimeConverter>();
        RegisterDefaultConverter<DateTimeOffset, TextDateTimeOffsetConverter>();
        RegisterDefaultConverter<TimeSpan, TextTimeSpanConverter>();
        RegisterDefaultConverter<TimeZoneInfo, TextTimeZoneInfoConverter>();
        RegisterDefaultConverter<Guid, TextGuidConverter>();
        RegisterDefaultConverter<Rune, TextRuneConverter>();
        RegisterDefaultConverter<DBNull, TextDBNullConverter>();
        RegisterDefaultConverter<IntPtr, TextIntPtrConverter>();
        RegisterDefaultConverter<UIntPtr, TextUIntPtrConverter>();
        RegisterDefaultConverter<Uri, TextUriConverter>();
        RegisterDefaultConverter<Version, TextVersionConverter>();
        RegisterDefaultConverter<IPAddress, TextIpAddressConverter>();
        RegisterDefaultConverter<PhysicalAddress, TextPhysicalAddressConverter>();
        RegisterDefaultConverter<byte[], TextByteArrayConverter>();
        RegisterDefaultConverter<char[], TextCharArrayConverter>();
        RegisterDefaultConverter<Half, TextHalfConverter>();
        RegisterDefaultConverter<DateOnly, TextDateOnlyConverter>();
        RegisterDefaultConverter<TimeOnly, TextTimeOnlyConverter>();
        RegisterDefaultConverter<Int128, TextInt128Converter>();
        RegisterDefaultConverter<UInt128, TextUInt128Converter>();
    }

    #endregion

    #region Methods (Public)

    /// <summary>
    /// The flag of the first call for a type decides the cached result. A null stored without
    /// throwing is returned later even when a caller asks for an exception.
    /// </summary>
    public static ITextConverter GetConverter(Type type, bool throwExceptionIfNotFound)
        => _converters.GetOrAdd(type, x => CreateConverterCore(x, throwExceptionIfNotFound));

    #endregion

    #region Methods (Private)

    private static ITextConverter? CreateConverterCore(Type type, bool throwExceptionIfNotFound)
    {
        #region Custom converters

        var typeInfo = type.GetTypeInfo();

        // Checked first, so converters registered in SerializationEnvironment take priority over
        // every built-in converter, including for interface types.
        var formatter = SerializationEnvironment.GetStringConverter(type);
        if (formatter != null)
        {
            return new TextCustomConverter(type, formatter);
        }

        // Interfaces throw here even when throwExceptionIfNotFound is false.
        if (type.IsInterface)
        {
            throw Exceptions.Serialization_NotSupportedType(type);
        }

        #endregion

        #region Default converters

        // Only an exact type match counts, so a subclass of a registered type such as Uri is not
        // found here.
        if (_defaultConverters.TryGetValue(type, out var converter))
        {
            return converter;
        }

        #endregion

        #region Object

        // For example, int? builds TextNullableConverter<int>.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            var underlyingType = Nullable.GetUnderlyingType(type)!;
            return (ITextConverter)Activator.CreateInstance(typeof(TextNullableConverter<>).MakeGenericType(underlyingType))!;
        }

        if (type.IsEnum)
        {
            // An enum based on byte, for example, builds TextEnumConverter<TEnum, byte>.
            var underlyingType = type.GetEnumUnderlyingType();
            return (ITextConverter)Activator.CreateInstance(typeof(TextEnumConverter<,>).MakeGenericType(type, underlyingType))!;
        }

        if (type.IsSubclassOf(typeof(Enumeration)))
        {
            return (ITextConverter)Activator.CreateInstance(typeof(TextEnumerationConverter<>).MakeGenericType(type))!;
        }

        // Covers Type and any type assignable to it.
        if (typeof(Type).IsAssignableFrom(type))
        {
            return new TextTypeConverter();
        }

        if (typeof(Expression).IsAssignableFrom(type))
        {
            return (ITextConverter)Activator.CreateInstance(typeof(TextExpressionConverter<>).MakeGenericType(type))!;
        }

        // Matches MemberInfo itself or field, property, method and constructor info types. Other
        // MemberInfo subclasses fall through to the later checks.
        if (type == typeof(MemberInfo) || typeof(FieldInfo).IsAssignableFrom(type) || typeof(PropertyInfo).IsAssignableFrom(type) || typeof(MethodInfo).IsAssignableFrom(type) || typeof(ConstructorInfo).IsAssignableFrom(type))
        {
            return (ITextConverter)Activator.CreateInstance(typeof(TextMemberInfoConverter<>).MakeGenericType(type))!;
        }

        #endregion

        #region Array

        // Runs after the default table, so byte[] and char[] keep their dedicated converters.
        // Another array, such as string[], builds TextArrayConverter<string[], string>.
        if (type.IsArray)
        {
            var itemType = type.GetElementType()!;
            return (ITextConverter)Activator.CreateInstance(typeof(TextArrayConverter<,>).MakeGenericType(type, itemType))!;
        }

        #endregion

        #region IDictionary<TKey, TValue>

        // If a type implements several IDictionary<,> interfaces, the first one listed by
        // ImplementedInterfaces supplies the key and value types.
        var dictionaryInterface = typeInfo
            .ImplementedInterfaces
            .FirstOrDefault(x =>
            {
                var xInfo = x.GetTypeInfo();
                return xInfo.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDictionary<,>);
            });

        if (dictionaryInterface != null)
        {
            var keyType = dictionaryInterface.GenericTypeArguments[0];
            var valueType = dictionaryInterface.GenericTypeArguments[1];
            return (ITextConverter)Activator.CreateInstance(typeof(TextDictionaryConverter<,,>).MakeGenericType(type, keyType, valueType))!;
        }

        #endregion

        #region IDictionary

        // Reached only by dictionaries without a generic IDictionary<,> interface.
        if (type.ImplementsInterface(typeof(System.Collections.IDictionary)))
        {
            return (ITextConverter)Activator.CreateInstance(typeof(TextDictionaryConverter<>).MakeGenericType(type))!;
        }

        #endregion

        #region IEnumerable<T>

        // For example, List<int> builds TextEnumerableConverter<List<int>, int>.
        var enumerableInterface = typeInfo
            .ImplementedInterfaces
            .FirstOrDefault(x =>
            {
                var xInfo = x.GetTypeInfo();
                return xInfo.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>);
            });

        if (enumerableInterface != null)
        {
            var itemType = enumerableInterface.GenericTypeArguments[0];
            return (ITextConverter)Activator.CreateInstance(typeof(TextEnumerableConverter<,>).MakeGenericType(type, itemType))!;
        }

        #endregion

        #region IEnumerable

        if (type.ImplementsInterface(typeof(System.Collections.IEnumerable)))
        {
            return (ITextConverter)Activator.CreateInstance(typeof(TextEnumerableConverter<>).MakeGenericType(type))!;
        }

        #endregion

        #region ISerializable

        // Only types that matched no collection check reach this point.
        if (type.ImplementsInterface(typeof(ISerializable)))
        {
            return (ITextConverter)Activator.CreateInstance(typeof(TextSerializableConverter<>).MakeGenericType(type))!;
        }

        #endregion

        #region Object

        // A type whose serialization metadata lists any members gets the object converter, even if
        // it is abstract.
        var metaType = SerializationMetaModel.Default.GetMetaType(type);
        if (metaType is { Members.Length: > 0 })
        {
            return (ITextConverter)Activator.CreateInstance(typeof(TextObjectConverter<>).MakeGenericType(type))!;
        }

        // A plain object has no converter and returns null even when throwing was requested. That
        // null is then cached.
        if (type == typeof(object)) { return null; }

        // Any remaining concrete, non-primitive type gets the object converter. Abstract types and
        // primitives that are not in the default table fall through to the end.
        if (!type.IsAbstract && !type.IsArray && !type.IsEnum && !type.IsPrimitive)
        {
            return (ITextConverter)Activator.CreateInstance(typeof(TextObjectConverter<>).MakeGenericType(type))!;
        }

        #endregion

        #region Not Supported

        if (throwExceptionIfNotFound)
        {
            throw Exceptions.Serialization_NotSupportedType(type);
        }

        return null;

        #endregion
    }

    /// <summary>
    /// The constraint ties each converter to its TType, so a mismatched pair does not compile.
    /// new() requires a parameterless constructor.
    /// </summary>
    private static void RegisterDefaultConverter<TType, TTextConverter>()
        where TTextConverter : BaseTextConverter<TType>, new()
    {
        _defaultConverters.Add(typeof(TType), new TTextConverter());
    }

    #endregion
}
