/*
 * Writes typed values to a wrapped stream in the layout BinaryDataReader expects, so each WriteX
 * has a matching ReadX and values must be read back in the order written. BinaryConverter converts
 * fixed-width numbers using the endianness set at construction. Lengths, strings, runes and (by
 * default) enums are stored as 7-bit variable-length integers via the WritePacked methods.
 * Versions, date-time offsets and network addresses are written as sequences of these primitives.
 * Nothing is buffered here: each call goes straight to the stream, and Flush forwards to it.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Text;
using Weldevik.Diagnostics;

namespace Weldevik.IO;

public class BinaryDataWriter
{
    private readonly Stream _stream;
    private readonly Endianness _endianness;

    /// <summary>
    /// Encoding used by WriteString(string?); UTF-8 unless another is given.
    /// </summary>
    private readonly Encoding _encoding;

    public BinaryDataWriter(Stream stream, Endianness endianness, Encoding? encoding = null)
    {
        Checks.CheckArgNotNull(stream, nameof(stream));
        Checks.CheckArgIsDefined(endianness, nameof(endianness));

        _stream = stream;
        _endianness = endianness;
        _encoding = encoding ?? Encoding.UTF8;
    }

    public Stream BaseStream => _stream;

    public Endianness Endianness => _endianness;

    public long Length => _stream.Length;

    public long Position
    {
        get => _stream.Position;
        set => _stream.Position = value;
    }

    // ------------------------------------------------------------------------

    public override string ToString()
    {
        return $"{GetType().Name}; {nameof(Position)}={Position}; {nameof(Length)}={Length}";
    }

    // ------------------------------------------------------------------------

    public void Flush()
    {
        _stream.Flush();
    }

    public long Seek(long offset, SeekOrigin origin)
    {
        return _stream.Seek(offset, origin);
    }

    public void MoveToBegin()
    {
        _stream.Seek(0, SeekOrigin.Begin);
    }

    public void MoveToEnd()
    {
        _stream.Seek(0, SeekOrigin.End);
    }

    // ------------------------------------------------------------------------

    public void Write(byte[] buffer)
    {
        Checks.CheckArgNotNull(buffer, nameof(buffer));

        Write(buffer, 0, buffer.Length);
    }

    /// <summary>
    /// Checks the range before forwarding, e.g. offset 8 with count 4 on a 10-byte array is
    /// rejected.
    /// </summary>
    public void Write(byte[] buffer, int offset, int count)
    {
        Checks.CheckArgNotNull(buffer, nameof(buffer));
        Checks.CheckArgNotNegative(offset, nameof(offset));
        Checks.CheckArgNotNegative(count, nameof(count));

        if (offset + count > buffer.Length) {
            throw Exceptions.Argument_InvalidOffsetCount();
        }

        _stream.Write(buffer, offset, count);
    }

    /// <summary>
    /// The length goes first as a packed UInt32 so ReadByteArray knows how many bytes follow; an
    /// empty array writes just the single byte 0.
    /// </summary>
    public void WriteByteArray(byte[] buffer)
    {
        Checks.CheckArgNotNull(buffer, nameof(buffer));

        WritePackedUInt32((uint)buffer.Length);
        Write(buffer);
    }

    public void WriteByte(byte value)
    {
        _stream.WriteByte(value);
    }

    public void WriteSByte(sbyte value)
    {
        WriteByte((byte)value);
    }

    public void WriteInt16(short value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteUInt16(ushort value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteInt32(int value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteUInt32(uint value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteInt64(long value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteUInt64(ulong value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteSingle(float value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteDouble(double value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteDecimal(decimal value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    /// <summary>
    /// The byte count is prefixed as a packed Int32 because a BigInteger has no fixed width;
    /// ReadBigInteger reads that prefix back.
    /// </summary>
    public void WriteBigInteger(BigInteger value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        WritePackedInt32(buffer.Length);
        Write(buffer);
    }

    public void WriteComplex(Complex value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteHalf(Half value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteInt128(Int128 value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteUInt128(UInt128 value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    /// <summary>
    /// Stored as one byte, 1 or 0; the reader treats any non-zero byte as true.
    /// </summary>
    public void WriteBoolean(bool value)
    {
        WriteByte(value ? (byte)1 : (byte)0);
    }

    public void WriteChar(char value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    public void WriteString(string? value)
    {
        WriteString(value, _encoding);
    }

    public void WriteString(string? value, Encoding encoding)
    {
        Checks.CheckArgNotNull(encoding, nameof(encoding));

        // A null string is encoded as -1 length, an empty string as 0 length.
        if (value == null)
        {
            // -1 as a packed value takes five bytes, FF FF FF FF 0F.
            WritePackedInt32(-1);
            return;
        }
        if (value.Length == 0)
        {
            WritePackedInt32(0);
            return;
        }

        // The prefix is the encoded byte count, not the character count; "ü" in UTF-8 writes
        // length 2 followed by two bytes.
        var bytes = encoding.GetBytes(value);
        WritePackedInt32(bytes.Length);
        Write(bytes);
    }

    /// <summary>
    /// Negative ints are reinterpreted as their unsigned bit pattern, so they always take the
    /// maximum of five bytes.
    /// </summary>
    public void WritePackedInt32(int value)
    {
        WritePackedUInt32((uint)value);
    }

    /// <summary>
    /// Emits 7 bits at a time, lowest group first, setting the high bit on every byte except the
    /// last. For 300 the loop writes 0xAC (the byte cast drops the higher bits) and leaves 2, which
    /// becomes the final byte 0x02; values below 128 take one byte.
    /// </summary>
    public void WritePackedUInt32(uint value)
    {
        while (value >= 0x80u) {
            WriteByte((byte)(value | 0x80u));
            value >>= 7;
        }

        WriteByte((byte)value);
    }

    public void WritePackedInt64(long value)
    {
        WritePackedUInt64((ulong)value);
    }

    /// <summary>
    /// 64-bit form of the same scheme, up to ten bytes long.
    /// </summary>
    public void WritePackedUInt64(ulong value)
    {
        while (value >= 0x80ul) {
            WriteByte((byte)(value | 0x80ul));
            value >>= 7;
        }

        WriteByte((byte)value);
    }

    public void WritePackedInt128(Int128 value)
    {
        WritePackedUInt128((UInt128)value);
    }

    /// <summary>
    /// 128-bit form; the byte cast keeps only the low 8 bits of the ORed value.
    /// </summary>
    public void WritePackedUInt128(UInt128 value)
    {
        while (value >= 0x80) {
            WriteByte((byte)(value | 0x80));
            value >>= 7;
        }

        WriteByte((byte)value);
    }

    public void WriteGuid(Guid value)
    {
        var buffer = BinaryConverter.GetBytes(value, _endianness);
        Write(buffer);
    }

    /// <summary>
    /// Stores the Unicode scalar value as a packed Int32, so ASCII runes take one byte.
    /// </summary>
    public void WriteRune(Rune value)
    {
        WritePackedInt32(value.Value);
    }

    /// <summary>
    /// Mirrors ReadEnum: the underlying type picks the width, and packed affects only 4- and 8-byte
    /// enums. Casts such as (byte)(object)value unbox the boxed enum as its underlying primitive,
    /// which succeeds only for the matching type, hence the dispatch.
    /// </summary>
    public void WriteEnum(Enum value, bool packed = true)
    {
        var type = value.GetType().GetEnumUnderlyingType();

        if (type == typeof(byte)) {
            WriteByte((byte)(object)value);
            return;
        }
        if (type == typeof(sbyte)) {
            WriteSByte((sbyte)(object)value);
            return;
        }
        if (type == typeof(short)) {
            WriteInt16((short)(object)value);
            return;
        }
        if (type == typeof(ushort)) {
            WriteUInt16((ushort)(object)value);
            return;
        }
        if (type == typeof(int)) {
            var v = (int)(object)value;
            if (packed) {
                WritePackedInt32(v);
                return;
            }
            WriteInt32(v);
            return;
        }
        if (type == typeof(uint)) {
            var v = (uint)(object)value;
            if (packed) {
                WritePackedUInt32(v);
                return;
            }
            WriteUInt32(v);
            return;
        }
        if (type == typeof(long)) {
            var v = (long)(object)value;
            if (packed) {
                WritePackedInt64(v);
                return;
            }
            WriteInt64(v);
            return;
        }
        if (type == typeof(ulong)) {
            var v = (ulong)(object)value;
            if (packed) {
                WritePackedUInt64(v);
                return;
            }
            WriteUInt64(v);
            return;
        }

        throw new NotSupportedException($"Invalid underlying enumeration type: {type}");
    }

    public void WriteTimeSpan(TimeSpan value)
    {
        WriteInt64(value.Ticks);
    }

    public void WriteDateTime(DateTime value)
    {
        WriteInt64(value.ToBinary());
    }

    public void WriteDateTimeOffset(DateTimeOffset value)
    {
        // DateTime here is the clock time without the offset; together with the offset the reader
        // rebuilds the same DateTimeOffset.
        var baseDate = value.DateTime;
        // Offset ticks divided by 600,000,000 per minute, e.g. +05:30 is stored as 330.
        var offset = (short)(value.Offset.Ticks / 600000000); // Value in minutes

        WriteDateTime(baseDate);
        WriteInt16(offset);
    }

    public void WriteDateOnly(DateOnly value)
    {
        WriteInt32(value.DayNumber);
    }

    public void WriteTimeOnly(TimeOnly value)
    {
        WriteInt64(value.Ticks);
    }

    public void WriteVersion(Version? value)
    {
        // Version is serialized with its number of components in the first byte.
        // Components are int32 (Major, Minor, Build and Revision).

        if (value == null) {
            byte format = 0;
            WriteByte(format);
            return;
        }

        byte f = 2; // Version format
        if (value.Build >= 0) {
            f++;
        }
        if (value.Revision >= 0) {
            f++;
        }
        WriteByte(f);

        WriteInt32(value.Major);
        WriteInt32(value.Minor);
        if (value.Build >= 0) {
            WriteInt32(value.Build);
        }
        if (value.Revision >= 0) {
            WriteInt32(value.Revision);
        }
    }

    public void WriteIPAddress(IPAddress? value)
    {
        // Null is rejected by this check; there is no null marker as in WriteVersion.
        Checks.CheckArgNotNull(value, nameof(value));

        WriteByteArray(value.GetAddressBytes());

        // Only non-IPv4 addresses carry the scope id; the reader decides by byte count, which
        // agrees because IPv4 has four address bytes and IPv6 sixteen.
        if (value.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) {
            WriteInt64(value.ScopeId);
        }
    }

    public void WritePhysicalAddress(PhysicalAddress? value)
    {
        Checks.CheckArgNotNull(value, nameof(value));

        WriteByteArray(value.GetAddressBytes());
    }
}
