using Weldevik.Diagnostics;
using Weldevik.Internal;

namespace Weldevik.Conversion;

public static class Converter
{
    /// <summary>
    /// Built on first use and shared by every call that passes no options; its properties can still
    /// be changed after creation.
    /// </summary>
    static readonly Lazy<ConversionOptions> _defaultConversionOptions = new(() => new ConversionOptions());
    
    /// <summary>
    /// Converts the <see cref="value"/> from <see cref="TSource"/> to <see cref="TDest"/>; using default
    /// configuration if found, otherwise it throws.
    /// </summary>
    /// <typeparam name="TDest">The destination type of <see cref="value"/>.</typeparam>
    /// <typeparam name="TSource">The source type of <see cref="value"/>.</typeparam>
    /// <param name="value">The value that its type to be converted.</param>
    /// <returns>New value whose type is <see cref="TDest"/> translated from <see cref="TSource"/>.</returns>
    public static TDest? Convert<TDest, TSource>(TSource? value)
    {
        if (TryConvert<TDest, TSource>(value, out var convertedVal))
            return convertedVal;

        // Reached only when TryConvert reports failure, so a successful conversion to null or
        // default is returned rather than thrown.
        throw Exceptions.InvalidCast(value, typeof(TSource), typeof(TDest));
    }
    
    /// <summary>
    /// Converts the <see cref="value"/> from <see cref="TSource"/> to <see cref="TDest"/>; using specified
    /// configuration if found, otherwise it throws.
    /// </summary>
    /// <typeparam name="TDest">The destination type of <see cref="value"/>.</typeparam>
    /// <typeparam name="TSource">The source type of <see cref="value"/>.</typeparam>
    /// <param name="value">The value that its type to be converted.</param>
    /// <param name="options">The extended converter options used to perform casting.</param>
    /// <returns>New value whose type is <see cref="TDest"/> translated from <see cref="TSource"/>.</returns>
    public static TDest? Convert<TDest, TSource>(TSource? value, ConversionOptions options)
    {
        if (TryConvert<TDest, TSource>(value, options, out var convertedVal))
            return convertedVal;

        throw Exceptions.InvalidCast(value, typeof(TSource), typeof(TDest));
    }

    /// <summary>
    /// Converts the <see cref="value"/> from <see cref="sourceType"/> to <see cref="destType"/>; using default
    /// configuration if found, otherwise it throws.
    /// </summary>
    /// <param name="destType">The destination type of <see cref="value"/>.</param>
    /// <param name="sourceType">The source type of <see cref="value"/>.</param>
    /// <param name="value">The value that its type to be converted.</param>
    /// <returns>New value whose type is <see cref="destType"/> translated from <see cref="sourceType"/>.</returns>
    public static object? Convert(Type destType, Type sourceType, object? value)
    {
        Checks.CheckArgNotNull(destType, nameof(destType));
        Checks.CheckArgNotNull(sourceType, nameof(sourceType));
        
        // The null-forgiving operator only silences the compiler; a successful conversion may
        // still return null, for example from a null input.
        if (TryConvert(destType, sourceType, value, out var convertedVal))
            return convertedVal!;

        throw Exceptions.InvalidCast(value, sourceType, destType);
    }

    /// <summary>
    /// Converts the <see cref="value"/> from <see cref="sourceType"/> to <see cref="destType"/>; using specified
    /// configuration if found, otherwise it throws.
    /// </summary>
    /// <param name="destType">The destination type of <see cref="value"/>.</param>
    /// <param name="sourceType">The source type of <see cref="value"/>.</param>
    /// <param name="value">The value that its type to be converted.</param>
    /// <param name="options">The extended converter options used to perform casting.</param>
    /// <returns>New value whose type is <see cref="destType"/> translated from <see cref="sourceType"/>.</returns>
    public static object? Convert(Type destType, Type sourceType, object? value, ConversionOptions options)
    {
        Checks.CheckArgNotNull(destType, nameof(destType));
        Checks.CheckArgNotNull(sourceType, nameof(sourceType));
        
        if (TryConvert(destType, sourceType, value, options, out var convertedVal))
            return convertedVal!;

        throw Exceptions.InvalidCast(value, sourceType, destType);
    }
    
    /// <summary>
    /// Tries to convert the <see cref="value"/> from <see cref="TSource"/> to
    /// <see cref="TDest"/> using the default configuration if found.
    /// </summary>
    /// <typeparam name="TDest">The destination type of <see cref="value"/>.</typeparam>
    /// <typeparam name="TSource">The source type of <see cref="value"/>.</typeparam>
    /// <param name="value">The value that its type to be converted.</param>
    /// <param name="result">The result of conversion, if failed then it is set to default or null value of <see cref="TDest"/>.</param>
    /// <returns>True if conversion succeeded, and <see cref="result"/> will hold result; ortherwise false and <see cref="result"/>
    /// will be set default or null value of <see cref="TDest"/>.</returns>
    public static bool TryConvert<TDest, TSource>(TSource? value, out TDest? result)
    {
        var convertResult = TryConvertCore(typeof(TDest), typeof(TSource), value, _defaultConversionOptions.Value, out var newObject);
        // A success whose object is not a TDest, such as null, yields default(TDest) while the
        // method still returns true.
        var convertedValue = (convertResult && newObject is TDest)
            ? (TDest)newObject
            : default;
        result = convertedValue;
        return convertResult;
    }

    /// <summary>
    /// Tries to convert the <see cref="value"/> from <see cref="TSource"/> to
    /// <see cref="TDest"/> using specified configuration if found.
    /// </summary>
    /// <typeparam name="TDest">The destination type of <see cref="value"/>.</typeparam>
    /// <typeparam name="TSource">The source type of <see cref="value"/>.</typeparam>
    /// <param name="value">The value that its type to be converted.</param>
    /// <param name="options">The extended converter options used to perform casting.</param>
    /// <param name="result">The result of conversion, if failed then it is set to default or null value of <see cref="TDest"/>.</param>
    /// <returns>True if conversion succeeded, and <see cref="result"/> will hold result; ortherwise false and <see cref="result"/>
    /// will be set default or null value of <see cref="TDest"/>.</returns>
    public static bool TryConvert<TDest, TSource>(TSource? value, ConversionOptions options, out TDest? result)
    {
        var convertResult = TryConvertCore(typeof(TDest), typeof(TSource), value, options, out var newObject);
        var convertedValue = (convertResult && newObject is TDest)
            ? (TDest)newObject
            : default;
        result = convertedValue;
        return convertResult;
    }
    
    /// <summary>
    /// Tries to convert the <see cref="value"/> from <see cref="sourceType"/> to
    /// <see cref="destType"/> using the default configuration if found.
    /// </summary>
    /// <param name="destType">The destination type of <see cref="value"/>.</param>
    /// <param name="sourceType">The source type of <see cref="value"/>.</param>
    /// <param name="value">The value that its type to be converted.</param>
    /// <param name="result">The result of conversion, if failed then it is set to default or null value of <see cref="destType"/>.</param>
    /// <returns>True if conversion succeeded, and <see cref="result"/> will hold result; ortherwise false and <see cref="result"/>
    /// will be set default or null value of <see cref="destType"/>.</returns>
    public static bool TryConvert(Type destType, Type sourceType, object? value, out object? result)
    {
        Checks.CheckArgNotNull(destType, nameof(destType));
        Checks.CheckArgNotNull(sourceType, nameof(sourceType));
        
        return TryConvertCore(destType, sourceType, value, _defaultConversionOptions.Value, out result);
    }
    
    /// <summary>
    /// Tries to convert the <see cref="value"/> from <see cref="sourceType"/> to
    /// <see cref="destType"/> using specified configuration if found.
    /// </summary>
    /// <param name="destType">The destination type of <see cref="value"/>.</param>
    /// <param name="sourceType">The source type of <see cref="value"/>.</param>
    /// <param name="value">The value that its type to be converted.</param>
    /// <param name="options">The extended converter options used to perform casting.</param>
    /// <param name="result">The result of conversion, if failed then it is set to default or null value of <see cref="destType"/>.</param>
    /// <returns>True if conversion succeeded, and <see cref="result"/> will hold result; ortherwise false and <see cref="result"/>
    /// will be set default or null value of <see cref="destType"/>.</returns>
    public static bool TryConvert(Type destType, Type sourceType, object? value, ConversionOptions options, out object? result)
    {
        Checks.CheckArgNotNull(destType, nameof(destType));
        Checks.CheckArgNotNull(sourceType, nameof(sourceType));
        
        return TryConvertCore(destType, sourceType, value, options, out result);
    }
    
    private static bool TryConvertCore(Type destType, Type sourceType, object? value, ConversionOptions? options, out object? result)
    {
        // Checked before the null test, so assigning null to any compatible type succeeds and
        // returns the value unchanged without any converter, as does a value already of the
        // destination type whatever its declared source type.
        if (destType.IsAssignableFrom(sourceType) || destType.IsInstanceOfType(value))
        {
            result = value;
            return true;
        }
        
        // DBNull counts as null, so it becomes DBNull.Value, null or the destination's default
        // depending on the destination type.
        if (value is null || value is DBNull)
        {
            result = ConvertToNull(destType);
            return true;
        }
        
        // The options parameter is nullable, so a null from the public overloads falls back to the
        // shared defaults here.
        options ??= _defaultConversionOptions.Value;
        
        // The converter is chosen by the source type and then told the destination; an unknown
        // non-enum type makes the factory throw instead of this method returning false.
        var sourceTypeConverter = ConverterFactory.GetConverter(sourceType);
        if (sourceTypeConverter != null)
            return sourceTypeConverter.TryConvert(destType, value, options, out result);

        // Kept as a fallback; the shown factory never returns null, it throws for unsupported
        // types.
        result = destType.GetDefaultValue();
        return false;
    }
    
    private static object? ConvertToNull(Type destType)
    {
        // Tested first because DBNull is a reference type and would otherwise give null.
        if (destType == typeof(DBNull)) 
            return DBNull.Value;

        // If it is not a value type, return null
        if (!destType.IsValueType)
            return null;

        // Return null if type is Nullable<> such as int?
        if (destType.IsGenericType && !destType.IsGenericTypeDefinition &&
            destType.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            // Nullable value types get null rather than their default, so int? yields null while
            // int yields 0.
            return null;
        }

        return destType.GetDefaultValue();
    }
}
