/*
 * Builds a byte array in a growable buffer by appending or inserting raw bytes, primitive values
 * converted by BinaryConverter with the builder's endianness, enums and encoded strings. Every
 * typed Append and Insert reduces to the two byte-array overloads, which call EnsureBuffer and
 * then copy into _buffer. Only the first Length bytes are live; equality, hashing, enumeration and
 * ToArray look at that prefix alone. Without an explicit endianness the machine's endianness from
 * SystemEnvironment is used.
 */
using System.Text;
using Weldevik.Diagnostics;
using Weldevik.Runtime;

namespace Weldevik.IO;

public class ByteArrayBuilder : IEquatable<ByteArrayBuilder>, IEnumerable<byte>
{
    private readonly Endianness _endianness;

    private int _length;
    /// <summary>
    /// Backing store; capacity starts at 16 and only grows, by doubling in EnsureBuffer. Bytes past
    /// _length are stale and never exposed.
    /// </summary>
    private byte[] _buffer = new byte[16];

    public ByteArrayBuilder() : this(SystemEnvironment.Endianness)
    {
    }

    public ByteArrayBuilder(Endianness endianness) : this(endianness, null)
    {
    }

    public ByteArrayBuilder(byte[] array) : this(SystemEnvironment.Endianness, array)
    {
    }

    /// <summary>
    /// A null array leaves the builder empty; otherwise its bytes become the initial content.
    /// </summary>
    public ByteArrayBuilder(Endianness endianness, byte[]? array)
    {
        Checks.CheckArgIsDefined(endianness, nameof(endianness));

        _endianness = endianness;
        Append(array);
    }

    public Endianness Endianness => _endianness;

    public int Length => _length;

    public byte this[int index]
    {
        get
        {
            // The upper bound passed is Length - 1, so access stops at the last live byte even
            // when the buffer is larger.
            Checks.CheckIndexArgInRange(index, nameof(index), _length - 1);
            return _buffer[index];
        }
        set
        {
            Checks.CheckIndexArgInRange(index, nameof(index), _length - 1);
            _buffer[index] = value;
        }
    }

    /// <summary>
    /// Only resets the length; the buffer and its capacity are kept for reuse, and old bytes remain
    /// until overwritten.
    /// </summary>
    public void Clear()
    {
        _length = 0;
    }

    // ------------------------------------------------------------------------

    public override bool Equals(object? obj)
    {
        return obj is ByteArrayBuilder other && Equals(this, other);
    }

    public bool Equals(ByteArrayBuilder? value)
    {
        return Equals(this, value);
    }

    /// <summary>
    /// Compares only the live prefix, so builders with different capacities or leftover bytes past
    /// Length still compare equal when their contents match; two nulls are equal.
    /// </summary>
    public static bool Equals(ByteArrayBuilder? value1, ByteArrayBuilder? value2)
    {
        if (value1 is null) {
            return value2 is null;
        }
        if (value2 is null) {
            return false;
        }

        if (value1._length != value2._length) {
            return false;
        }

        for (var i = 0; i < value1._length; i++) {
            if (value1._buffer[i] != value2._buffer[i]) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Hashes a copy of the live bytes so it agrees with Equals; each call allocates Length bytes.
    /// </summary>
    public override int GetHashCode()
    {
        return RuntimeServices.CreateHashCode(ToArray());
    }

    /// <summary>
    /// The iterator reads _length and _buffer on each step, so later items reflect changes made
    /// during enumeration.
    /// </summary>
    public IEnumerator<byte> GetEnumerator()
    {
        for (var i = 0; i < _length; i++) {
            yield return _buffer[i];
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    // ------------------------------------------------------------------------

    public byte[] ToArray()
    {
        var buffer = new byte[_length];
        Buffer.BlockCopy(_buffer, 0, buffer, 0, buffer.Length);
        return buffer;
    }

    public ByteArrayBuilder Append(byte value)
    {
        EnsureBuffer(1);
        _buffer[_length] = value;
        _length += 1;
        return this;
    }

    public ByteArrayBuilder Insert(int index, byte value)
    {
        // index may equal Length, which inserts at the end.
        Checks.CheckIndexArgInRange(index, nameof(index), _length);

        EnsureBuffer(1);
        // Shifts the tail right by one to open a gap at index; EnsureBuffer must run first so the
        // shifted tail fits.
        Buffer.BlockCopy(_buffer, index, _buffer, index + 1, _length - index);
        _buffer[index] = value;
        _length += 1;
        return this;
    }

    public ByteArrayBuilder Append(byte[]? array)
    {
        if (array != null) {
            var length = array.Length;

            EnsureBuffer(length);
            Buffer.BlockCopy(array, 0, _buffer, _length, length);
            _length += length;
        }
        return this;
    }

    public ByteArrayBuilder Insert(int index, byte[]? array)
    {
        Checks.CheckIndexArgInRange(index, nameof(index), _length);

        if (array != null) {
            var length = array.Length;

            EnsureBuffer(length);
            // Moves the tail right by the inserted length before copying the new bytes in, e.g.
            // inserting [x,y] at index 1 into [A,B,C] moves B and C to positions 3 and 4 and
            // yields [A,x,y,B,C].
            Buffer.BlockCopy(_buffer, index, _buffer, index + length, _length - index);
            Buffer.BlockCopy(array, 0, _buffer, index, length);
            _length += length;
        }
        return this;
    }

    public ByteArrayBuilder Append(sbyte value)
    {
        return Append((byte)value);
    }

    public ByteArrayBuilder Insert(int index, sbyte value)
    {
        return Insert(index, (byte)value);
    }

    public ByteArrayBuilder Append(short value)
    {
        return Append(BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Insert(int index, short value)
    {
        return Insert(index, BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Append(ushort value)
    {
        return Append(BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Insert(int index, ushort value)
    {
        return Insert(index, BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Append(int value)
    {
        return Append(BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Insert(int index, int value)
    {
        return Insert(index, BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Append(uint value)
    {
        return Append(BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Insert(int index, uint value)
    {
        return Insert(index, BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Append(long value)
    {
        return Append(BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Insert(int index, long value)
    {
        return Insert(index, BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Append(ulong value)
    {
        return Append(BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Insert(int index, ulong value)
    {
        return Insert(index, BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Append(float value)
    {
        return Append(BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Insert(int index, float value)
    {
        return Insert(index, BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Append(double value)
    {
        return Append(BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Insert(int index, double value)
    {
        return Insert(index, BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Append(decimal value)
    {
        return Append(BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Insert(int index, decimal value)
    {
        return Insert(index, BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Append(char value)
    {
        return Append(BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Insert(int index, char value)
    {
        return Insert(index, BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Append(bool value)
    {
        return Append(BinaryConverter.GetBytes(value));
    }

    public ByteArrayBuilder Insert(int index, bool value)
    {
        return Insert(index, BinaryConverter.GetBytes(value));
    }

    public ByteArrayBuilder Append(Enum value)
    {
        return Append(BinaryConverter.GetBytes(value, _endianness));
    }

    public ByteArrayBuilder Insert(int index, Enum value)
    {
        return Insert(index, BinaryConverter.GetBytes(value, _endianness));
    }

    /// <summary>
    /// A null string appends nothing; without an encoding UTF-8 is used, and no length prefix is
    /// written, unlike BinaryDataWriter.WriteString.
    /// </summary>
    public ByteArrayBuilder Append(string? value, Encoding? encoding = null)
    {
        var buffer = value == null ? null : GetEncoding(encoding).GetBytes(value);
        return Append(buffer);
    }

    public ByteArrayBuilder Insert(int index, string? value, Encoding? encoding = null)
    {
        var buffer = value == null ? null : GetEncoding(encoding).GetBytes(value);
        return Insert(index, buffer);
    }

    // ------------------------------------------------------------------------
    // Internal

    private void EnsureBuffer(int delta)
    {
        // Grows capacity by doubling until Length + delta fits, copying only the live bytes; with
        // capacity 16 holding 10 bytes, appending 20 needs 30, so capacity becomes 32.
        var length = _buffer.Length;

        var req = _length + delta;
        if (req <= length) {
            return;
        }
        while (req > length) {
            length *= 2;
        }

        var buffer = new byte[length];
        Buffer.BlockCopy(_buffer, 0, buffer, 0, _length);
        _buffer = buffer;
    }

    private static Encoding GetEncoding(Encoding? encoding)
    {
        // A new UTF8Encoding instance is created on every call.
        return encoding ?? new UTF8Encoding();
    }
}
