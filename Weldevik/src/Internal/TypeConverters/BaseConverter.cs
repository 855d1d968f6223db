using System;
using System.Linq.Expressions;
using System.Net;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace Weldevik.Internal.TypeConverters;

/// <summary>The base class for the converters used by <see cref="Weldevik.Conversion.ConverterFactory"/>.</summary>
/// <remarks>Inheritors may not be thread-safe.</remarks>
internal abstract class BaseConverter<T> : Conversion.ITypeConverter
{
    private bool _throwExceptionIfNotSupported;

    /// <inheritdoc cref="Conversion.ITypeConverter.ConversionType"/>
    public Type ConversionType => typeof(T);

    /// <inheritdoc cref="Conversion.ITypeConverter.UnderlyingConverter"/>
    public virtual Conversion.ITypeConverter? UnderlyingConverter => null;

    /// <inheritdoc cref="Conversion.ITypeConverter.ThrowExceptionIfNotSupported"/>
    public bool ThrowExceptionIfNotSupported
    {
        get => _throwExceptionIfNotSupported;
        set => _throwExceptionIfNotSupported = value;
    }

    /// <summary>Returns the converter for a type.</summary>
    /// <typeparam name="TType">The type.</typeparam>
    /// <returns>The converter.</returns>
    protected static BaseConverter<TType> GetConverter<TType>()
#pragma warning disable CS0436 // Type conflicts with imported type
        => (BaseConverter<TType>)Conversion.ConverterFactory.GetConverter(typeof(TType));
#pragma warning restore CS0436 // Type conflicts with imported type

    /// <summary>Converts the specified value to the other type.</summary>
    /// <param name="targetType">The target type.</param>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to the other type or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool TryConvert(Type targetType, T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out object? result)
    {
        // Checked first so that identity, base-class and interface targets (including object)
        // return the value unconverted, and overrides of the per-type methods are never consulted
        // for them.
        if (targetType.IsAssignableFrom(typeof(T)))
        {
            result = value;
            return true;
        }

        // Each branch calls the typed virtual and copies its typed out value into the object
        // result, boxing value types; the returned flag is passed through unchanged.
        if (targetType == typeof(string))
        {
            var b = ToString(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(byte[]))
        {
            var b = ToByteArray(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(bool))
        {
            var b = ToBoolean(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(sbyte))
        {
            var b = ToSByte(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(short))
        {
            var b = ToInt16(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(int))
        {
            var b = ToInt32(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(long))
        {
            var b = ToInt64(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(Int128))
        {
            var b = ToInt128(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(byte))
        {
            var b = ToByte(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(ushort))
        {
            var b = ToUInt16(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(uint))
        {
            var b = ToUInt32(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(ulong))
        {
            var b = ToUInt64(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(UInt128))
        {
            var b = ToUInt128(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(Half))
        {
            var b = ToHalf(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(float))
        {
            var b = ToSingle(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(double))
        {
            var b = ToDouble(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(decimal))
        {
            var b = ToDecimal(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(BigInteger))
        {
            var b = ToBigInteger(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(Complex))
        {
            var b = ToComplex(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        // A char target is routed here, never through the string branch, so a single character is
        // produced by the numeric-style ToChar rather than by formatting.
        if (targetType == typeof(char))
        {
            var b = ToChar(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        // DateTimeOffset has its own branch, so an override of ToDateTime does not by itself
        // change DateTimeOffset results unless ToDateTimeOffset is left at its default, which goes
        // through the DateTime path.
        if (targetType == typeof(DateTime))
        {
            var b = ToDateTime(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(DateTimeOffset))
        {
            var b = ToDateTimeOffset(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(DateOnly))
        {
            var b = ToDateOnly(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(TimeOnly))
        {
            var b = ToTimeOnly(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(TimeSpan))
        {
            var b = ToTimeSpan(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(Guid))
        {
            var b = ToGuid(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(Rune))
        {
            var b = ToRune(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(Version))
        {
            var b = ToVersion(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(TimeZoneInfo))
        {
            var b = ToTimeZoneInfo(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(IPAddress))
        {
            var b = ToIPAddress(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(PhysicalAddress))
        {
            var b = ToPhysicalAddress(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        // The char array, StringBuilder and Uri targets default to building on the string
        // conversion, so a converter that only overrides ToString gets these three as well.
        if (targetType == typeof(char[]))
        {
            var b = ToCharArray(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(StringBuilder))
        {
            var b = ToStringBuilder(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(Uri))
        {
            var b = ToUri(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        // nint and nuint default to the long and ulong conversions respectively; on a 32-bit
        // process the pointer constructors are where a value outside the native range surfaces.
        if (targetType == typeof(nint))
        {
            var b = ToIntPtr(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        if (targetType == typeof(nuint))
        {
            var b = ToUIntPtr(value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        // Enum types are tested last because any specific enum type fails all the equality checks
        // above; IsEnum catches every one of them and passes the concrete type on.
        if (targetType.IsEnum)
        {
            var b = ToEnum(targetType, value, options, out var resultOut);
            result = resultOut;
            return b;
        }

        // Unlisted targets report failure without consulting ThrowExceptionIfNotSupported, so they
        // never throw here even when that flag is set.
        result = null;
        return false;
    }

    /// <summary>Converts the specified value to a <c>string</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>string</c> or <c>null</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToString(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out string? result)
    {
        // Every default conversion follows the same rule: throw when the flag is set, otherwise
        // fail with a default result; overrides replace both behaviours.
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = null;
        return false;
    }

    /// <summary>Converts the specified value to a byte array.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a byte array or <c>null</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToByteArray(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out byte[]? result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = null;
        return false;
    }

    /// <summary>Converts the specified value to a <c>bool</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>bool</c> or <c>false</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToBoolean(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out bool result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = false;
        return false;
    }

    /// <summary>Converts the specified value to a <c>sbyte</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>sbyte</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToSByte(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out sbyte result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to a <c>short</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>short</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToInt16(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out short result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to an <c>int</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to an <c>int</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToInt32(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out int result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to a <c>long</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>long</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToInt64(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out long result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to an <c>Int128</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to an <c>Int128</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToInt128(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Int128 result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to a <c>byte</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>byte</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToByte(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out byte result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to a <c>ushort</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>ushort</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToUInt16(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out ushort result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to a <c>uint</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>uint</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToUInt32(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out uint result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0u;
        return false;
    }

    /// <summary>Converts the specified value to a <c>ulong</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>ulong</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToUInt64(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out ulong result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to an <c>UInt128</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to an <c>UInt128</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToUInt128(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out UInt128 result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to a <c>Half</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>Half</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToHalf(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Half result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = default;
        return false;
    }

    /// <summary>Converts the specified value to a <c>float</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>float</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToSingle(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out float result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to a <c>double</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>double</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToDouble(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out double result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to a <c>decimal</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>decimal</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToDecimal(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out decimal result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to a <c>BigInteger</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>BigInteger</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToBigInteger(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out BigInteger result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to a <c>Complex</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>Complex</c> or <c>0</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToComplex(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Complex result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = 0;
        return false;
    }

    /// <summary>Converts the specified value to a <c>char</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>char</c> or <c>'\0'</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToChar(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out char result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = default;
        return false;
    }

    /// <summary>Converts the specified value to a <c>DateTime</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>DateTime</c> or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToDateTime(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out DateTime result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = default;
        return false;
    }

    /// <summary>Converts the specified value to a <c>DateTimeOffset</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>DateTimeOffset</c> or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToDateTimeOffset(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out DateTimeOffset result)
    {
        // Unlike the other defaults this one never checks the throw flag itself; the nested
        // conversion to DateTime does, so the exception still appears when ToDateTime is not
        // overridden.
        var succeeded = TryConvert(value, options, out DateTime dt);
        // The DateTimeOffset constructor takes its offset from the DateTime kind, so an
        // unspecified or local DateTime gets the local offset and a UTC one gets zero.
        result = succeeded ? new(dt) : default;
        return succeeded;
    }

    /// <summary>Converts the specified value to a <c>DateOnly</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>DateOnly</c> or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToDateOnly(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out DateOnly result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = default;
        return false;
    }

    /// <summary>Converts the specified value to a <c>TimeOnly</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>TimeOnly</c> or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToTimeOnly(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out TimeOnly result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = default;
        return false;
    }

    /// <summary>Converts the specified value to a <c>TimeSpan</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>TimeSpan</c> or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToTimeSpan(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out TimeSpan result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = default;
        return false;
    }

    /// <summary>Converts the specified value to a <c>Guid</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>Guid</c> or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToGuid(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Guid result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = default;
        return false;
    }

    /// <summary>Converts the specified value to a <c>Version</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>Version</c> or <c>null</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToVersion(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Version? result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = null;
        return false;
    }

    /// <summary>Converts the specified value to a <c>TimeZoneInfo</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>TimeZoneInfo</c> or <c>null</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToTimeZoneInfo(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out TimeZoneInfo? result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = null;
        return false;
    }

    /// <summary>Converts the specified value to a <c>Rune</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>Rune</c> or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToRune(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Rune result)
    {
        // Goes through the int conversion, so the Checked and Saturating options apply to the int
        // step; the Rune constructor then requires the int to be a valid Unicode scalar value.
        if (TryConvert(value, options, out int i))
        {
            result = new Rune(i);
            return true;
        }

        result = default;
        return false;
    }

    /// <summary>Converts the specified value to a <c>IPAddress</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>IPAddress</c> or <c>null</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToIPAddress(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out IPAddress? result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = null;
        return false;
    }

    /// <summary>Converts the specified value to a <c>PhysicalAddress</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>PhysicalAddress</c> or <c>null</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToPhysicalAddress(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out PhysicalAddress? result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = null;
        return false;
    }

    /// <summary>Converts the specified value to a <c>char[]</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>char[]</c> or <c>null</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToCharArray(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out char[]? result)
    {
        // A successful conversion that still yields null is treated as failure here, so callers
        // never receive a char array for a null string.
        if (TryConvert(value, options, out string? str) && str is not null)
        {
            result = str.ToCharArray();
            return true;
        }

        result = null;
        return false;
    }

    /// <summary>Converts the specified value to a <c>StringBuilder</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>StringBuilder</c> or <c>null</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToStringBuilder(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out StringBuilder? result)
    {
        // No null check is made here, so a null string from a successful conversion produces an
        // empty builder.
        if (TryConvert(value, options, out string? s))
        {
            result = new(s);
            return true;
        }

        result = null;
        return false;
    }

    /// <summary>Converts the specified value to a <c>Uri</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>Uri</c> or <c>null</c> if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToUri(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Uri? result)
    {
        if (TryConvert(value, options, out string? stringValue))
        {
            // RelativeOrAbsolute lets relative references such as "a/b" succeed; the result and
            // flag come straight from Uri.TryCreate, so malformed text fails without throwing.
            return Uri.TryCreate(stringValue, UriKind.RelativeOrAbsolute, out result);
        }

        result = null;
        return false;
    }

    /// <summary>Converts the specified value to a <c>IntPtr</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>IntPtr</c> or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToIntPtr(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out IntPtr result)
    {
        // The long step carries any range handling; the pointer is built from whatever long it
        // returns.
        if (TryConvert(value, options, out long i))
        {
            result = new(i);
            return true;
        }

        result = default;
        return false;
    }

    /// <summary>Converts the specified value to a <c>UIntPtr</c>.</summary>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to a <c>UIntPtr</c> or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToUIntPtr(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out UIntPtr result)
    {
        // Same pattern as ToIntPtr but through ulong, so negative inputs are governed by the ulong
        // conversion's Checked and Saturating rules.
        if (TryConvert(value, options, out ulong i))
        {
            result = new(i);
            return true;
        }

        result = default;
        return false;
    }

    /// <summary>Converts the specified value to an enum.</summary>
    /// <param name="enumType">The enum type to convert the value to.</param>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to the enum type or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    protected virtual bool ToEnum(Type enumType, T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out Enum? result)
    {
        if (_throwExceptionIfNotSupported)
        {
            throw new NotSupportedException();
        }

        result = null;
        return false;
    }

    /// <summary>Converts the specified value to the specified type.</summary>
    /// <typeparam name="TDest">The destination type.</typeparam>
    /// <param name="value">The value.</param>
    /// <param name="options">The options.</param>
    /// <param name="result">When the method returns, either the value converted to the specified type or the default value if the conversion can't be made.</param>
    /// <returns><c>true</c> if the conversion can be made, otherwise <c>false</c>.</returns>
    private bool TryConvert<TDest>(T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out TDest result)
    {
        // Re-enters the full dispatcher rather than the typed method, so the assignability
        // shortcut and any overrides apply to the nested conversion too.
        var succeeded = TryConvert(typeof(TDest), value, options, out object? o);
        // A null boxed result, possible for reference targets, becomes default rather than failing
        // the cast; the returned flag still reports success.
        result = succeeded && o is not null ? (TDest)o : default!;
        return succeeded;
    }

    /// <summary>
    /// Explicit interface entry point: the only place untyped values come in, and the only place
    /// options may be null.
    /// </summary>
    bool Conversion.ITypeConverter.TryConvert(Type targetType, object? value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions? options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out object? result)
    {
        // The target type must not be null; the dispatcher dereferences it immediately.
        Diagnostics.Checks.CheckArgNotNull(targetType);
        // Null options fall back to the shared defaults so every method below can read options
        // without a null check.
        options ??= Conversion.ConversionOptions.Default;

        // The cast unboxes or casts to T, so value must be a T; any other runtime type makes the
        // cast throw rather than return false.
        return TryConvert(targetType, (T)value!, options, out result);
    }
}

/// <summary>The base class for the converters used by <see cref="Weldevik.Conversion.ConverterFactory"/>.</summary>
/// <typeparam name="TBase">The underlying type that, if the converter intends to pass to a called converter, can be used instead of a call to <see cref="BaseConverter{T}.TryConvert(Type, T, Conversion.ConversionOptions, out object?)"/>.</typeparam>
/// <remarks>Inheritors may not be thread-safe.</remarks>
internal abstract class BaseConverter<T, TBase> : BaseConverter<T>
{
    /// <summary>
    /// Maps a value of T to TBase so that all conversion work can be handed to the TBase converter.
    /// </summary>
    private readonly Func<T, TBase> _converter;
    private readonly Conversion.ITypeConverter _underlyingConverter;

    /// <summary>
    /// The underlying converter is resolved once, here, through the factory; the factory must be
    /// able to supply a converter for TBase by the time this constructor runs.
    /// </summary>
    protected BaseConverter(Func<T, TBase> converter)
    {
        _converter = converter;
        // The factory result is cast to BaseConverter of TBase, so whatever it returns for TBase
        // must derive from that class or construction throws.
        _underlyingConverter = GetConverter<TBase>();
    }

    /// <summary>
    /// Exposes the resolved converter so callers can see which converter actually does the work.
    /// </summary>
    public override Conversion.ITypeConverter UnderlyingConverter => _underlyingConverter;

    /// <summary>
    /// Overrides the whole dispatcher, so every target, including the assignability shortcut, is
    /// judged against the mapped TBase value, not against T, and the typed per-target methods of
    /// this class are bypassed.
    /// </summary>
    protected override bool TryConvert(Type targetType, T value,
#pragma warning disable CS0436 // Type conflicts with imported type
        Conversion.ConversionOptions options,
#pragma warning restore CS0436 // Type conflicts with imported type
        out object? result) =>
        _underlyingConverter.TryConvert(targetType, _converter(value), options, out result);
}
