/*
 * Holds one numeric value boxed as an object, set either by a typed constructor or by Create,
 * which uses reflection to pick the constructor matching the value's runtime type. Equality,
 * hashing and formatting all defer to the boxed value, and formatting falls back to "G" with the
 * invariant culture. Every To* accessor and ConvertTo<T> goes through ConvertTo(Type), which asks
 * Converter for a truncating conversion and returns the target type's default value when the
 * conversion fails. Clone goes through the private object constructor, so the copy refers to the
 * same boxed value.
 */
using Weldevik.Conversion;
using Weldevik.Diagnostics;
using System.Globalization;
using System.Numerics;
using System.Reflection;
using Weldevik;

namespace Weldevik.Internal;

/// <summary>
/// Wraps one boxed numeric value of the type passed to its constructor. Conversions go through
/// Converter using NumericMode.Truncating.
/// </summary>
internal class Number :
    ICloneable,
    IEquatable<Number>,
    IFormattable
{
    #region Private Fields

    /// <summary>
    /// Assigned once by a constructor and never reassigned, and the typed constructors all box
    /// value types, so GetHashCode and the final ToString fallback can dereference it without a
    /// null check.
    /// </summary>
    private readonly object _value;

    #endregion

    #region Constructors

    public Number(sbyte value)
    {
        _value = value;
    }

    public Number(byte value)
    {
        _value = value;
    }

    public Number(short value)
    {
        _value = value;
    }

    public Number(ushort value)
    {
        _value = value;
    }

    public Number(int value)
    {
        _value = value;
    }

    public Number(uint value)
    {
        _value = value;
    }

    public Number(long value)
    {
        _value = value;
    }

    public Number(ulong value)
    {
        _value = value;
    }

    public Number(float value)
    {
        _value = value;
    }

    public Number(double value)
    {
        _value = value;
    }

    public Number(decimal value)
    {
        _value = value;
    }

    public Number(BigInteger value)
    {
        _value = value;
    }

    public Number(Complex value)
    {
        _value = value;
    }

    public Number(Half value)
    {
        _value = value;
    }

    public Number(Int128 value)
    {
        _value = value;
    }

    public Number(UInt128 value)
    {
        _value = value;
    }

    /// <summary>
    /// Unwraps another Number so wrappers never nest.
    /// </summary>
    private Number(object value)
    {
        if (value is Number number)
        {
            _value = number._value;
            return;
        }

        _value = value;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Chooses the public constructor for the value's runtime type. A type with no such constructor
    /// throws InvalidOperationException.
    /// </summary>
    public static Number Create(object value)
    {
        Checks.CheckArgNotNull(value, nameof(value));

        // GetConstructor(Type[]) searches public instance constructors only, so the private object
        // overload is never chosen here; for example, a boxed int selects Number(int).
        var constructor = typeof(Number).GetConstructor(new[] { value.GetType() });

        if (constructor == null)
        {
            throw new InvalidOperationException();
        }

        // Create
        return (Number)constructor.Invoke(new object[] { value });
    }

    /// <summary>
    /// The boxed value is shared, not copied.
    /// </summary>
    public object Clone()
    {
        return new Number(_value);
    }

    public bool Equals(Number? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // object.Equals on boxed values is type-sensitive, so Number(1) and Number(1L) are not
        // equal.
        return other != null && Equals(_value, other._value);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as Number);
    }

    public override int GetHashCode()
    {
        // Hashes the boxed value itself, which is the same value Equals compares, so two Numbers
        // that are equal also produce equal hash codes.
        return _value.GetHashCode();
    }

    public override string ToString()
    {
        return ToString(null, null);
    }

    public string ToString(string? format)
    {
        return ToString(format, null);
    }

    public string ToString(IFormatProvider? formatProvider)
    {
        return ToString(null, formatProvider);
    }

    public string ToString(string? format, IFormatProvider? formatProvider)
    {
        // Defaults
        format ??= "G";
        // With the defaults, ToString() does not depend on culture; for example, 1.5 gives "1.5".
        formatProvider ??= CultureInfo.InvariantCulture;

        switch (_value)
        {
            // Complex also implements IFormattable, so it must be matched first to get the
            // ComplexUtils layout.
            case Complex complexValue:
                return ComplexUtils.ToString(complexValue, format, formatProvider);
            case IFormattable formattableValue:
                return formattableValue.ToString(format, formatProvider);
        }

        // Reached only for a value that is not IFormattable; format and formatProvider are ignored
        // here.
        return _value.ToString()!;
    }

    public object ToObject()
    {
        return _value;
    }

    public object ToObject(Type targetType)
    {
        return ConvertTo(targetType)!;
    }

    public sbyte ToSByte()
    {
        return ConvertTo<sbyte>();
    }

    public byte ToByte()
    {
        return ConvertTo<byte>();
    }

    public short ToInt16()
    {
        return ConvertTo<short>();
    }

    public ushort ToUInt16()
    {
        return ConvertTo<ushort>();
    }

    public int ToInt32()
    {
        return ConvertTo<int>();
    }

    public uint ToUInt32()
    {
        return ConvertTo<uint>();
    }

    public long ToInt64()
    {
        return ConvertTo<long>();
    }

    public ulong ToUInt64()
    {
        return ConvertTo<ulong>();
    }

    public float ToSingle()
    {
        return ConvertTo<float>();
    }

    public double ToDouble()
    {
        return ConvertTo<double>();
    }

    public decimal ToDecimal()
    {
        return ConvertTo<decimal>();
    }

    public BigInteger ToBigInteger()
    {
        return ConvertTo<BigInteger>();
    }

    public Complex ToComplex()
    {
        return ConvertTo<Complex>();
    }

    public Half ToHalf()
    {
        return ConvertTo<Half>();
    }

    public Int128 ToInt128()
    {
        return ConvertTo<Int128>();
    }

    public UInt128 ToUInt128()
    {
        return ConvertTo<UInt128>();
    }

    public object? ConvertTo(Type targetType)
    {
        var sourceType = _value.GetType();
        // The options are built fresh on each call and always request NumericMode.Truncating; no
        // caller can choose a different mode.
        var options = new ConversionOptions(NumericMode.Truncating);

        if (!Converter.TryConvert(targetType, sourceType, _value, options, out var result))
        {
            // A failed conversion raises no error and returns the target type's default value, so
            // a caller cannot tell a failure apart from a real result equal to that default.
            return targetType.GetDefaultValue();
        }

        return result;
    }

    public T? ConvertTo<T>()
    {
        // For a value-type T this cast unboxes the result, so Converter must have produced exactly
        // T; otherwise an InvalidCastException is thrown.
        return (T?)ConvertTo(typeof(T));
    }

    #endregion
}
