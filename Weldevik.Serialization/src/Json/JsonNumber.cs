/*
 * Wraps a value of any supported .NET numeric type in an internal Number and exposes it as a JSON
 * value. The constructors, equality, hashing, every conversion and the written text all delegate
 * to that Number. Their behaviour on overflow or precision loss is therefore whatever Number does.
 */
using System;
using System.Globalization;
using System.Numerics;
using Weldevik.Diagnostics;
using Weldevik.Internal;

namespace Weldevik.Serialization.Json;

public class JsonNumber : JsonValue, IEquatable<JsonNumber> {
	private readonly Number _number;

	public JsonNumber(sbyte    value) => _number = new Number(value);
	public JsonNumber(byte     value) => _number = new Number(value);
	public JsonNumber(short    value) => _number = new Number(value);
	public JsonNumber(ushort   value) => _number = new Number(value);
	public JsonNumber(int      value) => _number = new Number(value);
	public JsonNumber(uint     value) => _number = new Number(value);
	public JsonNumber(long     value) => _number = new Number(value);
	public JsonNumber(ulong    value) => _number = new Number(value);
	public JsonNumber(float    value) => _number = new Number(value);
	public JsonNumber(double   value) => _number = new Number(value);
	public JsonNumber(decimal  value) => _number = new Number(value);
	public JsonNumber(BigInteger value) => _number = new Number(value);
	public JsonNumber(Complex value) => _number = new Number(value);
	public JsonNumber(Half     value) => _number = new Number(value);
	public JsonNumber(Int128   value) => _number = new Number(value);
	public JsonNumber(UInt128  value) => _number = new Number(value);

	/// <summary>
	/// One internal constructor stores the result of Clone on the given Number; the other hands an
	/// arbitrary object to Number.Create.
	/// </summary>
	internal JsonNumber(Number value) => _number = (Number) value.Clone();
	internal JsonNumber(object value) => _number = Number.Create(value);

	internal Number Number => _number;

	/// <summary>
	/// Two numbers are equal when their Number objects are equal by object.Equals, and the hash
	/// code comes from the same Number. The two stay consistent as long as Number's own Equals and
	/// GetHashCode agree.
	/// </summary>
	public bool Equals(JsonNumber? other) => ReferenceEquals(this, other) ? true : other != null && object.Equals(_number, other._number);
	public override bool Equals(object? obj) => Equals(obj as JsonNumber);
	public override int GetHashCode() => _number.GetHashCode();
	public override string? ToString() => _number.ToString();

	public override object? ToObject() => _number.ToObject();

	/// <summary>
	/// A null targetType is rejected here before the Number sees it; Number.ToObject decides which
	/// target types are supported.
	/// </summary>
	public object? ToObject(Type targetType) {
		Checks.CheckArgNotNull(targetType, nameof(targetType));
		return _number.ToObject(targetType);
	}

	public sbyte    ToSByte() => _number.ToSByte();
	public byte     ToByte() => _number.ToByte();
	public short    ToInt16() => _number.ToInt16();
	public ushort   ToUInt16() => _number.ToUInt16();
	public int      ToInt32() => _number.ToInt32();
	public uint     ToUInt32() => _number.ToUInt32();
	public long     ToInt64() => _number.ToInt64();
	public ulong    ToUInt64() => _number.ToUInt64();
	public float    ToSingle() => _number.ToSingle();
	public double   ToDouble() => _number.ToDouble();
	public decimal  ToDecimal() => _number.ToDecimal();
	public BigInteger ToBigInteger() => _number.ToBigInteger();
	public Complex ToComplex() => _number.ToComplex();
	public Half     ToHalf() => _number.ToHalf();
	public Int128   ToInt128() => _number.ToInt128();
	public UInt128  ToUInt128() => _number.ToUInt128();

	/// <summary>
	/// Writes with the general format under the invariant culture, whereas ToString calls the
	/// Number's parameterless ToString, so the two need not give the same text.
	/// </summary>
	internal override string Format(JsonSerializationOptions options, int level) => _number.ToString("G", CultureInfo.InvariantCulture);
}
