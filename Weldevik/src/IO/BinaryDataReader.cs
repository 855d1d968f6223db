/*
 * Reads typed values from a wrapped stream in the layout BinaryDataWriter produces. Fixed-width
 * numbers go through ReadBytes and BinaryConverter using the endianness chosen at construction.
 * Lengths, strings, runes and (by default) enums use a 7-bit variable-length encoding read by the
 * ReadPacked methods. Composite values are built from these primitives; for example, a
 * DateTimeOffset is a DateTime followed by an Int16 minute offset. The reader keeps no buffer or
 * cursor of its own: every read advances the underlying stream's position, so values must be read
 * in the same order they were written.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Text;
using Weldevik.Diagnostics;

namespace Weldevik.IO;

public class BinaryDataReader
{
    private readonly Stream _stream;
    private readonly Endianness _endianness;

    /// <summary>
    /// Encoding used by the parameterless ReadString overload; falls back to UTF-8 when none is
    /// supplied.
    /// </summary>
    private readonly Encoding _encoding;

    public BinaryDataReader(Stream stream, Endianness endianness, Encoding? encoding = null)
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

    /// <summary>
    /// Setting the position goes straight to the stream, so like Seek, MoveToBegin and MoveToEnd it
    /// needs a seekable stream.
    /// </summary>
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

    public int Read(byte[] buffer)
    {
        Checks.CheckArgNotNull(buffer, nameof(buffer));

        return Read(buffer, 0, buffer.Length);
    }

    /// <summary>
    /// Returns whatever a single stream Read returns, which may be fewer bytes than requested; use
    /// ReadBytes when the full count is needed.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count)
    {
        Checks.CheckArgNotNull(buffer, nameof(buffer));
        Checks.CheckArgNotNegative(offset, nameof(offset));
        Checks.CheckArgNotNegative(count, nameof(count));

        // Rejects ranges that run past the array end, e.g. offset 8 with count 4 on a 10-byte
        // buffer.
        if (offset + count > buffer.Length) {
            throw Exceptions.Argument_InvalidOffsetCount();
        }

        return _stream.Read(buffer, offset, count);
    }

    public byte[] ReadBytes(int count)
    {
        Checks.CheckArgNotNegative(count, nameof(count));

        if (count == 0) {
            return [];
        }

        // Loops because one stream Read may deliver only part of the request; index is the write
        // position and count the bytes still missing, so the third argument is always the
        // remaining gap.
        var buffer = new byte[count];
        var index = 0;
        do {
            var readed = _stream.Read(buffer, index, count);
            // Zero from Read means end of stream; stopping here gives a short result instead of
            // throwing.
            if (readed == 0) {
                break;
            }
            index += readed;
            count -= readed;
        } while (count > 0);

        // On early end the array is trimmed to the bytes actually read, e.g. 3 of 8 requested
        // gives a 3-byte array, so callers cannot assume the requested length.
        if (index != buffer.Length) {
            var local = new byte[index];
            Buffer.BlockCopy(buffer, 0, local, 0, index);
            buffer = local;
        }

        return buffer;
    }

    public int Read()
    {
        return _stream.ReadByte();
    }

    /// <summary>
    /// Returns -1 both for a non-seekable stream and at end of stream; the position is restored so
    /// the next read sees the same byte.
    /// </summary>
    public int Peek()
    {
        if (!_stream.CanSeek) {
            return -1;
        }

        var pos = _stream.Position;
        var value = _stream.ReadByte();
        _stream.Position = pos;
        return value;
    }

    public byte[] ReadByteArray()
    {
        // Length prefix as written by WriteByteArray, a packed UInt32 cast to int.
        var size = (int)ReadPackedUInt32();
        return ReadBytes(size);
    }

    /// <summary>
    /// Unlike Read, end of stream here is an error rather than -1.
    /// </summary>
    public byte ReadByte()
    {
        var value = _stream.ReadByte();
        if (value == -1) {
            throw Exceptions.IO_EndOfFile();
        }
        return (byte)value;
    }

    public sbyte ReadSByte()
    {
        return (sbyte)ReadByte();
    }

    public short ReadInt16()
    {
        return BinaryConverter.ToInt16(ReadBytes(2), 0, _endianness);
    }

    public ushort ReadUInt16()
    {
        return BinaryConverter.ToUInt16(ReadBytes(2), 0, _endianness);
    }

    public int ReadInt32()
    {
        return BinaryConverter.ToInt32(ReadBytes(4), 0, _endianness);
    }

    public uint ReadUInt32()
    {
        return BinaryConverter.ToUInt32(ReadBytes(4), 0, _endianness);
    }

    public long ReadInt64()
    {
        return BinaryConverter.ToInt64(ReadBytes(8), 0, _endianness);
    }

    public ulong ReadUInt64()
    {
        return BinaryConverter.ToUInt64(ReadBytes(8), 0, _endianness);
    }

    public float ReadSingle()
    {
        return BinaryConverter.ToSingle(ReadBytes(4), 0, _endianness);
    }

    public double ReadDouble()
    {
        return BinaryConverter.ToDouble(ReadBytes(8), 0, _endianness);
    }

    public decimal ReadDecimal()
    {
        return BinaryConverter.ToDecimal(ReadBytes(16), 0, _endianness);
    }

    public BigInteger ReadBigInteger()
    {
        // A size of zero or below yields zero without consuming further bytes.
        var size = ReadPackedInt32();
        if (size <= 0) {
            return BigInteger.Zero; // To avoid exception on an empty array
        }

        return BinaryConverter.ToBigInteger(ReadBytes(size), 0, _endianness);
    }

    public Complex ReadComplex()
    {
        return BinaryConverter.ToComplex(ReadBytes(16), 0, _endianness);
    }

    public Half ReadHalf()
    {
        return BinaryConverter.ToHalf(ReadBytes(2), 0, _endianness);
    }

    public Int128 ReadInt128()
    {
        return BinaryConverter.ToInt128(ReadBytes(16), 0, _endianness);
    }

    public UInt128 ReadUInt128()
    {
        return BinaryConverter.ToUInt128(ReadBytes(16), 0, _endianness);
    }

    public bool ReadBoolean()
    {
        return ReadByte() != 0;
    }

    public char ReadChar()
    {
        return BinaryConverter.ToChar(ReadBytes(2), 0, _endianness);
    }

    public string? ReadString()
    {
        return ReadString(_encoding);
    }

    public string? ReadString(Encoding encoding)
    {
        Checks.CheckArgNotNull(encoding, nameof(encoding));

        // A negative length is a null string, a 0 length an empty string.
        var count = ReadPackedInt32();
        if (count < 0) {
            return null;
        }

        if (count == 0) {
            return string.Empty;
        }

        var bytes = ReadBytes(count);
        return encoding.GetString(bytes);
    }

    public int ReadPackedInt32()
    {
        return (int)ReadPackedUInt32();
    }

    /// <summary>
    /// Decodes a base-128 varint, least significant group first, regardless of the configured
    /// endianness: each byte adds its low 7 bits at the next 7-bit position, and a set high bit
    /// means another byte follows. For example, bytes 0xAC 0x02 give 0x2C + (2 &lt;&lt; 7) = 300,
    /// and -1 written through WritePackedInt32 arrives as FF FF FF FF 0F and casts back to -1.
    /// </summary>
    public uint ReadPackedUInt32()
    {
        uint val = 0;
        var shift = 0;
        byte b;
        do {
            b = ReadByte();
            val |= (b & 0x7Fu) << shift;
            shift += 7;
        } while ((b & 0x80) != 0);

        return val;
    }

    public long ReadPackedInt64()
    {
        return (long)ReadPackedUInt64();
    }

    /// <summary>
    /// Same scheme as ReadPackedUInt32 with a 64-bit accumulator; a negative long written by
    /// WritePackedInt64 takes ten bytes.
    /// </summary>
    public ulong ReadPackedUInt64()
    {
        ulong val = 0;
        var shift = 0;
        byte b;
        do {
            b = ReadByte();
            val |= (b & 0x7Ful) << shift;
            shift += 7;
        } while ((b & 0x80) != 0);

        return val;
    }

    public Int128 ReadPackedInt128()
    {
        return (Int128)ReadPackedUInt128();
    }

    /// <summary>
    /// 128-bit form of the same loop; the byte is widened to UInt128 before masking and shifting so
    /// shifts past 63 bits keep their bits.
    /// </summary>
    public UInt128 ReadPackedUInt128()
    {
        UInt128 val = 0;
        var shift = 0;
        byte b;
        do {
            b = ReadByte();
            val |= ((UInt128)b & 0x7F) << shift;
            shift += 7;
        } while ((b & 0x80) != 0);

        return val;
    }

    public Guid ReadGuid()
    {
        return BinaryConverter.ToGuid(ReadBytes(16), 0, _endianness);
    }

    /// <summary>
    /// The code point is stored as a packed Int32, matching WriteRune; the Rune constructor
    /// validates it.
    /// </summary>
    public Rune ReadRune()
    {
        return new Rune(ReadPackedInt32());
    }

    /// <summary>
    /// Dispatches on the enum's underlying type. Only 4- and 8-byte types honour packed; 1- and
    /// 2-byte enums are always read at fixed width, and packed must match the value used by
    /// WriteEnum. The (T)(object) casts unbox the primitive as the enum type, which the runtime
    /// permits when the underlying type matches.
    /// </summary>
    public T ReadEnum<T>(bool packed = true) where T : struct
    {
        var type = typeof(T).GetEnumUnderlyingType();

        if (type == typeof(byte)) {
            return (T)(object)ReadByte();
        }
        if (type == typeof(sbyte)) {
            return (T)(object)ReadSByte();
        }
        if (type == typeof(short)) {
            return (T)(object)ReadInt16();
        }
        if (type == typeof(ushort)) {
            return (T)(object)ReadUInt16();
        }
        if (type == typeof(int)) {
            return (T)(object)(packed ? ReadPackedInt32() : ReadInt32());
        }
        if (type == typeof(uint)) {
            return (T)(object)(packed ? ReadPackedUInt32() : ReadUInt32());
        }
        if (type == typeof(long)) {
            return (T)(object)(packed ? ReadPackedInt64() : ReadInt64());
        }
        if (type == typeof(ulong)) {
            return (T)(object)(packed ? ReadPackedUInt64() : ReadUInt64());
        }

        throw new NotSupportedException($"Invalid underlying enumeration type: {type}");
    }

    public TimeSpan ReadTimeSpan()
    {
        var ticks = ReadInt64();
        return new TimeSpan(ticks);
    }

    /// <summary>
    /// Reads the Int64 produced by DateTime.ToBinary, which carries the Kind along with the ticks.
    /// </summary>
    public DateTime ReadDateTime()
    {
        var baseDateRaw = ReadInt64();
        return DateTime.FromBinary(baseDateRaw);
    }

    /// <summary>
    /// Order matters: the DateTime part comes first, then a two-byte offset.
    /// </summary>
    public DateTimeOffset ReadDateTimeOffset()
    {
        var baseDate = ReadDateTime();
        var offsetTickRaw = ReadInt16();

        // One minute is 600,000,000 ticks of 100 ns, so a stored 120 becomes 72,000,000,000 ticks,
        // an offset of +02:00.
        var offsetTicks = (long)offsetTickRaw * 600000000; // Value in minutes
        var offset = new TimeSpan(offsetTicks);

        return new DateTimeOffset(baseDate, offset);
    }

    /// <summary>
    /// The date is stored as its DateOnly.DayNumber in a fixed-width Int32.
    /// </summary>
    public DateOnly ReadDateOnly()
    {
        var value = ReadInt32();
        return DateOnly.FromDayNumber(value);
    }

    public TimeOnly ReadTimeOnly()
    {
        var value = ReadInt64();
        return new TimeOnly(value);
    }

    /// <summary>
    /// The leading byte is the component count: 0 for null, 2 for major.minor, 3 when build is
    /// added; any other value is read as four components.
    /// </summary>
    public Version? ReadVersion()
    {
        byte format = ReadByte();
        if (format == 0) {
            return null;
        }

        int major = ReadInt32();
        int minor = ReadInt32();

        if (format == 2) {
            return new Version(major, minor);
        }

        int build = ReadInt32();
        if (format == 3) {
            return new Version(major, minor, build);
        }

        int revision = ReadInt32();
        return new Version(major, minor, build, revision);
    }

    /// <summary>
    /// An address longer than four bytes (IPv6) is followed by its 64-bit scope id, mirroring
    /// WriteIPAddress, which writes the scope for every non-IPv4 family.
    /// </summary>
    public IPAddress? ReadIPAddress()
    {
        var addressBytes = ReadByteArray();
        if (addressBytes.Length > 4) {
            var scopeId = ReadInt64();
            return new IPAddress(addressBytes, scopeId);
        }

        return new IPAddress(addressBytes);
    }

    public PhysicalAddress? ReadPhysicalAddress()
    {
        var addressBytes = ReadByteArray();
        return new PhysicalAddress(addressBytes);
    }
}
