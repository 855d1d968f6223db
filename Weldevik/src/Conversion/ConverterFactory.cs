/*
 * Maps a type to the converter that handles it. A static constructor fills a fixed table of
 * built-in converters keyed by exact type; GetConverter then resolves each type once through
 * CreateConverterCore and caches the result in a concurrent dictionary. Enums get a converter
 * built for the enum and its underlying integer type, while interfaces and other unregistered
 * types raise InvalidOperationException.
 */
using Weldevik.Diagnostics;
using Weldevik.Internal;
using Weldevik.Internal.TypeConverters;
using System.Collections.Concurrent;
using System.Net;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Text;

namespace Weldevik.Conversion;

using TypeConverterDictionary = Dictionary<Type, ITypeConverter>;

internal static class ConverterFactory
{
    private static readonly ConcurrentDictionary<Type, ITypeConverter> _typeConverters;
    /// <summary>
    /// Filled only inside the static constructor and only read afterwards.
    /// </summary>
    private static readonly TypeConverterDictionary _defaultConverters;
    
    static ConverterFactory()
    {
        _typeConverters = new ConcurrentDictionary<Type, ITypeConverter>();
        _defaultConverters = new TypeConverterDictionary();
        
        RegisterDefaultConverter<string, StringConverter>();
        RegisterDefaultConverter<byte[], ByteArrayConverter>();
        RegisterDefaultConverter<bool, BooleanConverter>();
        RegisterDefaultConverter<sbyte, SByteConverter>();
        RegisterDefaultConverter<short, Int16Converter>();
        RegisterDefaultConverter<int, Int32Converter>();
        RegisterDefaultConverter<long, Int64Converter>();
        RegisterDefaultConverter<Int128, Int128Converter>();
        RegisterDefaultConverter<byte, ByteConverter>();
        RegisterDefaultConverter<ushort, UInt16Converter>();
        RegisterDefaultConverter<uint, UInt32Converter>();
        RegisterDefaultConverter<ulong, UInt64Converter>();
        RegisterDefaultConverter<UInt128, UInt128Converter>();
        RegisterDefaultConverter<Half, HalfConverter>();
        RegisterDefaultConverter<float, SingleConverter>();
        RegisterDefaultConverter<double, DoubleConverter>();
        RegisterDefaultConverter<decimal, DecimalConverter>();
        RegisterDefaultConverter<BigInteger, BigIntegerConverter>();
        RegisterDefaultConverter<Complex, ComplexConverter>();
        RegisterDefaultConverter<char, CharConverter>();
        RegisterDefaultConverter<Rune, RuneConverter>();
        RegisterDefaultConverter<DateTime, DateTimeConverter>();
        RegisterDefaultConverter<DateTimeOffset, DateTimeOffsetConverter>();
        RegisterDefaultConverter<DateOnly, DateOnlyConverter>();
        RegisterDefaultConverter<TimeOnly, TimeOnlyConverter>();
        RegisterDefaultConverter<TimeSpan, TimeSpanConverter>();
        RegisterDefaultConverter<Guid, GuidConverter>();
        RegisterDefaultConverter<Version, VersionConverter>();
        RegisterDefaultConverter<TimeZoneInfo, TimeZoneInfoConverter>();
        RegisterDefaultConverter<IPAddress, IPAddressConverter>();
        RegisterDefaultConverter<PhysicalAddress, PhysicalAddressConverter>();
        RegisterDefaultConverter<char[], CharArrayConverter>();
        RegisterDefaultConverter<StringBuilder, StringBuilderConverter>();
        RegisterDefaultConverter<Uri, UriConverter>();
        RegisterDefaultConverter<nint, IntPtrConverter>();
        RegisterDefaultConverter<nuint, UIntPtrConverter>();

        return;
        
        static void RegisterDefaultConverter<TType, TConverter>()
            where TConverter : BaseConverter<TType>, new()
        {
            // Dictionary.Add throws on a repeated type, which would fail the whole static
            // constructor.
            _defaultConverters.Add(typeof(TType), new TConverter());
        }
    }
    
    /// <summary>
    /// Returns the values view of the built-in table, one converter per registered type.
    /// </summary>
    public static IEnumerable<ITypeConverter> GetDefaultConverters() => _defaultConverters.Values;

    public static ITypeConverter? GetConverter(Type type)
    {
        Checks.CheckArgNotNull(type, nameof(type));
        // GetOrAdd may run the factory more than once under contention but stores one result; a
        // factory that throws stores nothing, so an unsupported type throws again on each call.
        return _typeConverters.GetOrAdd(type, CreateConverterCore);
    }
    
    private static ITypeConverter CreateConverterCore(Type type)
    {
        if (type.IsInterface)
            throw InvalidType(type);
        
        // Lookup is by exact type: a class derived from Uri or IPAddress finds no entry here and
        // falls through to the final throw.
        if (_defaultConverters.TryGetValue(type, out var defaultConverter))
            return defaultConverter;

        if (type.IsEnum)
        {
            var underlyingType = Enum.GetUnderlyingType(type);
            // For example an enum backed by byte yields EnumConverter<TheEnum, byte>, created by
            // reflection because both types are known only at run time.
            return (ITypeConverter)Activation.CreateInstance(typeof(EnumConverter<,>).MakeGenericType(type, underlyingType));
        }

        throw InvalidType(type);
    }

    private static Exception InvalidType(Type type) => new InvalidOperationException($"Invalid type: {type}");
}
