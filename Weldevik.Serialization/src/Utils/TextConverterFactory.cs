using System;
using System.Collections;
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
using Weldevik.Internal;
using Weldevik.Serialization.Metadata;
using Weldevik.Serialization.TextConverters;

namespace Weldevik.Serialization.Utils;

/// <summary>
/// Picks a text converter for each type and caches the result per type for the process lifetime.
/// </summary>
internal static class TextConverterFactory
{
	private static readonly ConcurrentDictionary<Type, ITextConverter>	_converters;
	private static readonly Dictionary<Type, ITextConverter>			_defaultConverters;

	#region Constructor

	static TextConverterFactory()
	{
		_converters = new ConcurrentDictionary<Type, ITextConverter>();
		_defaultConverters = new Dictionary<Type, ITextConverter>();

		// Numeric types

		RegisterDefaultConverter<sbyte, TextSByteConverter>();
		RegisterDefaultConverter<short, TextInt16Converter>();
		RegisterDefaultConverter<int, TextInt32Converter>();
		RegisterDefaultConverter<long, TextInt64Converter>();
		RegisterDefaultConverter<Int128, TextInt128Converter>();

		RegisterDefaultConverter<byte, TextByteConverter>();
		RegisterDefaultConverter<ushort, TextUInt16Converter>();
		RegisterDefaultConverter<uint, TextUInt32Converter>();
		RegisterDefaultConverter<ulong, TextUInt64Converter>();
		RegisterDefaultConverter<UInt128, TextUInt128Converter>();

		RegisterDefaultConverter<Half, TextHalfConverter>();
		RegisterDefaultConverter<float, TextSingleConverter>();
		RegisterDefaultConverter<double, TextDoubleConverter>();
		RegisterDefaultConverter<decimal, TextDecimalConverter>();

		RegisterDefaultConverter<BigInteger, TextBigIntegerConverter>();
		RegisterDefaultConverter<Complex, TextComplexConverter>();

		// String types

		RegisterDefaultConverter<string, TextStringConverter>();
		RegisterDefaultConverter<StringBuilder, TextStringBuilderConverter>();
		RegisterDefaultConverter<char, TextCharConverter>();
		RegisterDefaultConverter<Rune, TextRuneConverter>();

		// Boolean types

		RegisterDefaultConverter<bool, TextBooleanConverter>();

		// Date types

		RegisterDefaultConverter<DateTime, TextDateTimeConverter>();
		RegisterDefaultConverter<DateTimeOffset, TextDateTimeOffsetConverter>();
		RegisterDefaultConverter<DateOnly, TextDateOnlyConverter>();
		RegisterDefaultConverter<TimeOnly, TextTimeOnlyConverter>();

		// Time types

		RegisterDefaultConverter<TimeSpan, TextTimeSpanConverter>();
		RegisterDefaultConverter<TimeZoneInfo, TextTimeZoneInfoConverter>();

		// Miscellaneous

		RegisterDefaultConverter<Guid, TextGuidConverter>();
		RegisterDefaultConverter<DBNull, TextDBNullConverter>();
		RegisterDefaultConverter<IntPtr, TextIntPtrConverter>();
		RegisterDefaultConverter<UIntPtr, TextUIntPtrConverter>();

		RegisterDefaultConverter<Uri, TextUriConverter>();
		RegisterDefaultConverter<Version, TextVersionConverter>();
		RegisterDefaultConverter<IPAddress, TextIpAddressConverter>();
		RegisterDefaultConverter<PhysicalAddress, TextPhysicalAddressConverter>();

		// Quick converter for commonly used types.

		RegisterDefaultConverter<byte[], TextByteArrayConverter>();
		RegisterDefaultConverter<char[], TextCharArrayConverter>();
	}

	#endregion

	#region Public Methods

	public static ITextConverter? GetConverter(Type type, bool throwExceptionIfNotFound)
	{
		// The first call caches its outcome, including null; a later call asking for an
		// exception on a type cached as null re-runs the lookup so it can throw. The factory
		// may also run more than once under concurrent access.
		var converter = _converters.GetOrAdd(type, x => CreateConverterCore(x, throwExceptionIfNotFound));
		if (converter == null && throwExceptionIfNotFound)
		{
			return CreateConverterCore(type, true);
		}
		return converter;
	}

	private static ITextConverter? CreateConverterCore(Type type, bool throwExceptionIfNotFound)
	{
		var typeInfo = type.GetTypeInfo();

		// Is there a registered string converter for the type?

		var serializationEnvironment = SerializationEnvironment.GetStringConverter(type);
		if (serializationEnvironment != null)
		{
			return new TextCustomConverter(type, serializationEnvironment);
		}

		// Is the type an interface?
		// => They don't have a value.

		if (type.IsInterface)
		{
			if (throwExceptionIfNotFound)
			{
				throw Diagnostics.Exceptions.Serialization_NotSupportedType(type);
			}
			return null;
		}

		// Has the type a default converter?

		if (_defaultConverters.TryGetValue(type, out var converter))
		{
			return converter;
		}

		// Handle nullable types?
		// A type with a value of null.

		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
		{
			var genericType = Nullable.GetUnderlyingType(type);
			return (ITextConverter)Activation.CreateInstance(typeof(TextNullableConverter<>).MakeGenericType(genericType!));
		}

		// Handle enumeration types?
		// A type with a value of any member variable.

		if (type.IsEnum)
		{
			var genericType = type.GetEnumUnderlyingType();
			return (ITextConverter)Activation.CreateInstance(typeof(TextEnumConverter<,>).MakeGenericType(type, genericType));
		}

		if (type.IsSubclassOf(typeof(Enumeration)))
		{
			return (ITextConverter)Activation.CreateInstance(typeof(TextEnumerationConverter<>).MakeGenericType(type));
		}

		// Handle runtime and type types?
		// A type with a value of any type derived from Type.

		if (typeof(Type).IsAssignableFrom(type))
		{
			return new TextTypeConverter();
		}

		// Handle Expression?
		// An <see cref="Expression">Expression</see> with the value of any type derived from <see cref="Expression">Expression</see>.

		if (typeof(Expression).IsAssignableFrom(type))
		{
			return (ITextConverter)Activation.CreateInstance(typeof(TextExpressionConverter<>).MakeGenericType(type));
		}

		// Handle MemberInfo?

		if (type == typeof(MemberInfo)
			|| typeof(FieldInfo).IsAssignableFrom(type)
			|| typeof(PropertyInfo).IsAssignableFrom(type)
			|| typeof(MethodInfo).IsAssignableFrom(type)
			|| typeof(ConstructorInfo).IsAssignableFrom(type))
		{
			return (ITextConverter)Activation.CreateInstance(typeof(TextMemberInfoConverter<>).MakeGenericType(type));
		}

		// Handle array?

		if (type.IsArray)
		{
			var genericType = type.GetElementType();
			return (ITextConverter)Activation.CreateInstance(typeof(TextArrayConverter<,>).MakeGenericType(type, genericType!));
		}

		// Handle dictionary?

		var dictInterface = typeInfo.ImplementedInterfaces.FirstOrDefault(x => x.GetTypeInfo().IsGenericType && x.GetGenericTypeDefinition() == typeof(IDictionary<,>));

		if (dictInterface != null)
		{
			var genericType1 = dictInterface.GenericTypeArguments[0];
			var genericType2 = dictInterface.GenericTypeArguments[1];

			return (ITextConverter)Activation.CreateInstance(typeof(TextDictionaryConverter<,,>).MakeGenericType(type, genericType1, genericType2));
		}

		if (TypeExtensions.ImplementsInterface(type, typeof(IDictionary)))
		{
			return (ITextConverter)Activation.CreateInstance(typeof(TextDictionaryConverter<>).MakeGenericType(type));
		}

		// Handle collection?

		var colInterface = typeInfo.ImplementedInterfaces.FirstOrDefault(x => x.GetTypeInfo().IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>));

		if (colInterface != null)
		{
			var genericType = colInterface.GenericTypeArguments[0];

			return (ITextConverter)Activation.CreateInstance(typeof(TextEnumerableConverter<,>).MakeGenericType(type, genericType));
		}

		if (TypeExtensions.ImplementsInterface(type, typeof(IEnumerable)))
		{
			return (ITextConverter)Activation.CreateInstance(typeof(TextEnumerableConverter<>).MakeGenericType(type));
		}

		// Handle ISerializable?

		if (TypeExtensions.ImplementsInterface(type, typeof(ISerializable)))
		{
			return (ITextConverter)Activation.CreateInstance(typeof(TextSerializableConverter<>).MakeGenericType(type));
		}

		// Handle object?

		var serializationMetaType = SerializationMetaModel.Default.GetMetaType(type);

		// A meta type with no members falls through to the remaining checks.
		if (serializationMetaType != null && serializationMetaType.Members.Length > 0)
		{
			return (ITextConverter)Activation.CreateInstance(typeof(TextObjectConverter<>).MakeGenericType(type));
		}

		// Handle Object?
		// It's a base class for all other value types, and therefor it has no value at all.
		// The value of the object instance depends on the assigned actual value type.

		if (type == typeof(object))
		{
			return null;
		}

		// Handle the remaining types?

		if (!type.IsAbstract
			&& !type.IsArray
			&& !type.IsEnum
			&& !type.IsPrimitive)
		{
			return (ITextConverter)Activation.CreateInstance(typeof(TextObjectConverter<>).MakeGenericType(type));
		}

		// We do not support the type.

		if (throwExceptionIfNotFound)
		{
			throw Diagnostics.Exceptions.Serialization_NotSupportedType(type);
		}
		else
		{
			return null;
		}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Each type may be registered once; a duplicate makes Add throw inside the static constructor.
	/// </summary>
	private static void RegisterDefaultConverter<TType, TTextConverter>() where TTextConverter : BaseTextConverter<TType>, new()
	{
		_defaultConverters.Add(typeof(TType), new TTextConverter());
	}

	#endregion
}
