/*
 * xUnit tests for BinaryDataWriter and BinaryDataReader, BinaryConverter, ByteArrayBuilder and
 * Compression. The stream tests write values into a MemoryStream, rewind it and read them back in
 * the same order, once for each Endianness where a Theory supplies both. The converter tests
 * encode values, put padding bytes in front and decode from a start index. The rest check
 * ByteArrayBuilder's editing, growth and equality, and Compression's round trips and its handling
 * of null, empty and unknown input.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Text;
using Weldevik.IO;

namespace Weldevik.Tests.Core;

public class BinaryIOTests
{
    [Fact]
    public void DataWriterAndReader_RoundTripInChosenByteOrder()
    {
        using var stream = new MemoryStream();
        var writer = new BinaryDataWriter(stream, Endianness.BigEndian);
        writer.WriteInt32(0x01020304);
        writer.WriteString("text");
        // The stream is flushed before ToArray so that any bytes the writer still holds are in it
        // when they are checked.
        writer.Flush();
        // Big-endian puts the most significant byte first, so 0x01020304 must appear as 01 02 03
        // 04. Only these four bytes are asserted; the string's layout is checked only by reading
        // it back.
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, stream.ToArray()[..4]);

        // The reader starts at the stream's current position, so the stream must be rewound to 0
        // first.
        stream.Position = 0;
        var reader = new BinaryDataReader(stream, Endianness.BigEndian);
        Assert.Equal(0x01020304, reader.ReadInt32());
        Assert.Equal("text", reader.ReadString());
    }

    [Theory]
    [InlineData(Endianness.LittleEndian)]
    [InlineData(Endianness.BigEndian)]
    public void DataWriterAndReader_RoundTripEveryType(Endianness endianness)
    {
        // A fixed UTC DateTime lets the Kind be checked after the round trip. The +2 hour offset
        // checks that a non-zero offset survives.
        var now = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Utc);
        var offset = new DateTimeOffset(2021, 3, 4, 5, 6, 7, TimeSpan.FromHours(2));
        // The Guid is new on each run, so it does not depend on a particular byte pattern.
        var guid = Guid.NewGuid();
        using var stream = new MemoryStream();
        var w = new BinaryDataWriter(stream, endianness);
        // Values sit at or near the edges of their types, such as -1L << 40, ulong.MaxValue - 1
        // and Int128.MinValue + 1, so a dropped or swapped byte changes the result.
        w.WriteByteArray([1, 2, 3]); w.WriteByte(200); w.WriteSByte(-5); w.WriteInt16(-300); w.WriteUInt16(60000);
        w.WriteUInt32(4000000000); w.WriteInt64(-1L << 40); w.WriteUInt64(ulong.MaxValue - 1); w.WriteSingle(1.5f);
        w.WriteDouble(-2.25); w.WriteDecimal(123.456m); w.WriteBigInteger(BigInteger.Pow(3, 50)); w.WriteComplex(new Complex(1, -2));
        w.WriteHalf((Half)0.5); w.WriteInt128(Int128.MinValue + 1); w.WriteUInt128(UInt128.MaxValue - 2); w.WriteBoolean(true);
        // WriteString(null) must read back as null, not "", and the packed writes include a
        // negative int and long.MinValue. ConsoleKey.Z is written with false and must be read with
        // the same false.
        w.WriteChar('Ж'); w.WriteString(null); w.WritePackedInt32(-70000); w.WritePackedUInt32(300); w.WritePackedInt64(long.MinValue);
        w.WritePackedUInt64(ulong.MaxValue); w.WritePackedInt128(Int128.MaxValue); w.WritePackedUInt128(12345);
        w.WriteGuid(guid); w.WriteRune(new Rune(0x1F600)); w.WriteEnum(DayOfWeek.Friday); w.WriteEnum(ConsoleKey.Z, false);
        w.WriteTimeSpan(TimeSpan.FromMinutes(-90)); w.WriteDateTime(now); w.WriteDateTimeOffset(offset);
        w.WriteDateOnly(new DateOnly(2000, 2, 29)); w.WriteTimeOnly(new TimeOnly(23, 59, 58)); w.WriteVersion(new Version(1, 2, 3));
        w.WriteVersion(null); w.WriteIPAddress(IPAddress.Parse("::1")); w.WriteIPAddress(IPAddress.Loopback);
        w.WritePhysicalAddress(PhysicalAddress.Parse("00-11-22-33-44-55"));
        w.Flush();

        stream.Position = 0;
        // Nothing marks which value is which, so each read must match its write in type and order,
        // or every later value goes wrong.
        var r = new BinaryDataReader(stream, endianness);
        Assert.Equal(new byte[] { 1, 2, 3 }, r.ReadByteArray());
        Assert.Equal(200, r.ReadByte()); Assert.Equal(-5, r.ReadSByte()); Assert.Equal(-300, r.ReadInt16());
        Assert.Equal(60000, r.ReadUInt16()); Assert.Equal(4000000000, r.ReadUInt32()); Assert.Equal(-1L << 40, r.ReadInt64());
        Assert.Equal(ulong.MaxValue - 1, r.ReadUInt64()); Assert.Equal(1.5f, r.ReadSingle()); Assert.Equal(-2.25, r.ReadDouble());
        Assert.Equal(123.456m, r.ReadDecimal()); Assert.Equal(BigInteger.Pow(3, 50), r.ReadBigInteger());
        Assert.Equal(new Complex(1, -2), r.ReadComplex()); Assert.Equal((Half)0.5, r.ReadHalf());
        Assert.Equal(Int128.MinValue + 1, r.ReadInt128()); Assert.Equal(UInt128.MaxValue - 2, r.ReadUInt128());
        Assert.True(r.ReadBoolean()); Assert.Equal('Ж', r.ReadChar()); Assert.Null(r.ReadString());
        Assert.Equal(-70000, r.ReadPackedInt32()); Assert.Equal(300u, r.ReadPackedUInt32());
        Assert.Equal(long.MinValue, r.ReadPackedInt64()); Assert.Equal(ulong.MaxValue, r.ReadPackedUInt64());
        Assert.Equal(Int128.MaxValue, r.ReadPackedInt128()); Assert.Equal((UInt128)12345, r.ReadPackedUInt128());
        Assert.Equal(guid, r.ReadGuid()); Assert.Equal(new Rune(0x1F600), r.ReadRune());
        Assert.Equal(DayOfWeek.Friday, r.ReadEnum<DayOfWeek>()); Assert.Equal(ConsoleKey.Z, r.ReadEnum<ConsoleKey>(false));
        Assert.Equal(TimeSpan.FromMinutes(-90), r.ReadTimeSpan());
        // DateTime equality ignores Kind, so the value and its Kind are compared together as a
        // tuple.
        var readNow = r.ReadDateTime();
        Assert.Equal((now, DateTimeKind.Utc), (readNow, readNow.Kind));
        // DateTimeOffset equality compares only the instant, so the Offset is compared as well.
        var readOffset = r.ReadDateTimeOffset();
        Assert.Equal((offset, offset.Offset), (readOffset, readOffset.Offset));
        Assert.Equal(new DateOnly(2000, 2, 29), r.ReadDateOnly()); Assert.Equal(new TimeOnly(23, 59, 58), r.ReadTimeOnly());
        Assert.Equal(new Version(1, 2, 3), r.ReadVersion()); Assert.Null(r.ReadVersion());
        Assert.Equal(IPAddress.Parse("::1"), r.ReadIPAddress()); Assert.Equal(IPAddress.Loopback, r.ReadIPAddress());
        Assert.Equal(PhysicalAddress.Parse("00-11-22-33-44-55"), r.ReadPhysicalAddress());
        // Position equal to Length shows that every byte written was consumed, and Read then
        // returns -1 at the end.
        Assert.Equal(stream.Length, r.Position);
        Assert.Equal(-1, r.Read());
    }

    [Fact]
    public void DataReader_PeeksWithoutMovingAndReportsTheEndOfData()
    {
        var reader = new BinaryDataReader(new MemoryStream([1, 2, 3]), Endianness.LittleEndian);
        // Peek returns the first byte, 1, and Position stays at 0.
        Assert.Equal((1, 0L), (reader.Peek(), reader.Position));
        // Asking for 8 bytes when only 3 remain returns those 3 instead of throwing.
        Assert.Equal(new byte[] { 1, 2, 3 }, reader.ReadBytes(8));
        // At the end of the data, ReadByte throws IOException, while the 4-byte ReadInt32 throws
        // some ArgumentException.
        Assert.Throws<IOException>(() => reader.ReadByte());
        Assert.ThrowsAny<ArgumentException>(() => reader.ReadInt32());
        // Offset 1 plus count 2 is more than the 2-byte buffer holds.
        Assert.Throws<ArgumentException>(() => reader.Read(new byte[2], 1, 2));
        Assert.Throws<ArgumentNullException>(() => new BinaryDataWriter(new MemoryStream(), Endianness.BigEndian).WriteString("x", null!));
    }

    [Fact]
    public void BinaryConverter_EncodesInChosenByteOrderAndDecodesAtStartIndex()
    {
        // 0x1234 becomes 12 34 big-endian and 34 12 little-endian.
        Assert.Equal(new byte[] { 0x12, 0x34 }, BinaryConverter.GetBytes((short)0x1234, Endianness.BigEndian));
        Assert.Equal(new byte[] { 0x34, 0x12 }, BinaryConverter.GetBytes((short)0x1234, Endianness.LittleEndian));
        // The two 9s come before the value, so decoding must begin at index 2 and skip them.
        byte[] padded = [9, 9, .. BinaryConverter.GetBytes(-123456789L, Endianness.BigEndian)];
        Assert.Equal(-123456789L, BinaryConverter.ToInt64(padded, 2, Endianness.BigEndian));
    }

    [Theory]
    [InlineData(Endianness.LittleEndian)]
    [InlineData(Endianness.BigEndian)]
    public void BinaryConverter_RoundTripsEveryTypeAtAnOffset(Endianness e)
    {
        // Every value below gets the two bytes AA BB in front of it and is decoded from index 2.
        static byte[] Pad(byte[] b) => [0xAA, 0xBB, .. b];
        Assert.Equal((ushort)65000, BinaryConverter.ToUInt16(Pad(BinaryConverter.GetBytes((ushort)65000, e)), 2, e));
        Assert.Equal(-7, BinaryConverter.ToInt32(Pad(BinaryConverter.GetBytes(-7, e)), 2, e));
        Assert.Equal(7u, BinaryConverter.ToUInt32(Pad(BinaryConverter.GetBytes(7u, e)), 2, e));
        Assert.Equal(ulong.MaxValue - 5, BinaryConverter.ToUInt64(Pad(BinaryConverter.GetBytes(ulong.MaxValue - 5, e)), 2, e));
        Assert.Equal(3.5f, BinaryConverter.ToSingle(Pad(BinaryConverter.GetBytes(3.5f, e)), 2, e));
        Assert.Equal(-0.125, BinaryConverter.ToDouble(Pad(BinaryConverter.GetBytes(-0.125, e)), 2, e));
        Assert.Equal(-79.01m, BinaryConverter.ToDecimal(Pad(BinaryConverter.GetBytes(-79.01m, e)), 2, e));
        Assert.Equal((Half)(-2), BinaryConverter.ToHalf(Pad(BinaryConverter.GetBytes((Half)(-2), e)), 2, e));
        Assert.Equal(Int128.MinValue, BinaryConverter.ToInt128(Pad(BinaryConverter.GetBytes(Int128.MinValue, e)), 2, e));
        // (UInt128)ulong.MaxValue + 1 is 2^64: the low 64 bits are all zero and the high half is
        // 1, so swapping the halves would give a different value.
        Assert.Equal((UInt128)ulong.MaxValue + 1, BinaryConverter.ToUInt128(Pad(BinaryConverter.GetBytes((UInt128)ulong.MaxValue + 1, e)), 2, e));
        Assert.Equal('€', BinaryConverter.ToChar(Pad(BinaryConverter.GetBytes('€', e)), 2, e));
        Assert.Equal(new Complex(2, 3), BinaryConverter.ToComplex(Pad(BinaryConverter.GetBytes(new Complex(2, 3), e)), 2, e));
        var guid = Guid.NewGuid();
        Assert.Equal(guid, BinaryConverter.ToGuid(Pad(BinaryConverter.GetBytes(guid, e)), 2, e));
        Assert.Equal(new Rune('ä'), BinaryConverter.ToRune(Pad(BinaryConverter.GetBytes(new Rune('ä'), e)), 2, e));
        Assert.Equal(TimeSpan.FromTicks(-5), BinaryConverter.ToTimeSpan(Pad(BinaryConverter.GetBytes(TimeSpan.FromTicks(-5), e)), 2, e));
        // A Local DateTime, where the stream test above used a UTC one.
        var dt = new DateTime(1999, 12, 31, 1, 2, 3, DateTimeKind.Local);
        Assert.Equal(dt, BinaryConverter.ToDateTime(Pad(BinaryConverter.GetBytes(dt, e)), 2, e));
        var dto = new DateTimeOffset(dt.Ticks, TimeSpan.FromHours(-5));
        // Only the Offset, -5 hours, is asserted for the decoded DateTimeOffset.
        Assert.Equal(dto.Offset, BinaryConverter.ToDateTimeOffset(Pad(BinaryConverter.GetBytes(dto, e)), 2, e).Offset);
        Assert.Equal(new DateOnly(1, 1, 2), BinaryConverter.ToDateOnly(Pad(BinaryConverter.GetBytes(new DateOnly(1, 1, 2), e)), 2, e));
        Assert.Equal(new TimeOnly(1, 2), BinaryConverter.ToTimeOnly(Pad(BinaryConverter.GetBytes(new TimeOnly(1, 2), e)), 2, e));
        Assert.Equal(new Version(4, 3, 2, 1), BinaryConverter.ToVersion(Pad(BinaryConverter.GetBytes(new Version(4, 3, 2, 1), e)), 2, e));
        Assert.Equal(DayOfWeek.Monday, BinaryConverter.ToEnum(typeof(DayOfWeek), Pad(BinaryConverter.GetBytes(DayOfWeek.Monday, e)), 2, e));
        Assert.Equal(IPAddress.Loopback, BinaryConverter.ToIPAddress(Pad(BinaryConverter.GetBytes(IPAddress.Loopback, e)), 2, e));
        // Booleans are encoded and decoded without any byte order.
        Assert.True(BinaryConverter.ToBoolean(Pad(BinaryConverter.GetBytes(true)), 2));
    }

    [Fact]
    public void BinaryConverter_ToBigIntegerDecodesFromStartIndex()
    {
        byte[] little = [0xFF, 0xFF, 0x01, 0x02];
        // Starting at index 2, the little-endian bytes 01 02 give 0x0201, which is 513; the
        // leading FF FF must be skipped.
        Assert.Equal(new BigInteger(0x0201), BinaryConverter.ToBigInteger(little, 2, Endianness.LittleEndian));
        // A negative BigInteger, -1000, round trips big-endian behind two padding bytes.
        byte[] big = [0xFF, 0xFF, .. BinaryConverter.GetBytes(new BigInteger(-1000), Endianness.BigEndian)];
        Assert.Equal(new BigInteger(-1000), BinaryConverter.ToBigInteger(big, 2, Endianness.BigEndian));
    }

    [Fact]
    public void BinaryConverter_RejectsShortArraysAndBadArguments()
    {
        // A null array gives ArgumentNullException. A 5-byte array read from index 2 leaves 3
        // bytes, one short of an Int32. A start index of -1 is rejected, as is the undefined byte
        // order 7.
        Assert.Throws<ArgumentNullException>(() => BinaryConverter.ToInt32(null!, 0));
        Assert.ThrowsAny<ArgumentException>(() => BinaryConverter.ToInt32(new byte[5], 2));
        Assert.ThrowsAny<ArgumentException>(() => BinaryConverter.ToInt16(new byte[2], -1));
        Assert.ThrowsAny<ArgumentException>(() => BinaryConverter.GetBytes(1, (Endianness)7));
    }

    [Fact]
    public void ByteArrayBuilder_AppendsAndInsertsInItsByteOrder()
    {
        // Tracing the calls: the short gives 01 02 and "é" gives C3 A9. Insert(0, 9) puts 9 in
        // front, and Insert(1, {7, 8}) places 7 8 after it, which yields 9 7 8 1 2 C3 A9.
        var builder = new ByteArrayBuilder(Endianness.BigEndian)
            .Append((short)0x0102).Append("é").Insert(0, (byte)9).Insert(1, new byte[] { 7, 8 });
        Assert.Equal(new byte[] { 9, 7, 8, 1, 2, 0xC3, 0xA9 }, builder.ToArray());
        builder[0] = 5;
        Assert.Equal(5, builder[0]);
        // With Length 7, index 7 is out of range for the indexer, and so is inserting at 8.
        Assert.Throws<ArgumentOutOfRangeException>(() => builder[7]);
        Assert.Throws<ArgumentOutOfRangeException>(() => builder.Insert(8, (byte)1));
    }

    [Fact]
    public void ByteArrayBuilder_GrowsAndComparesByContent()
    {
        var big = new ByteArrayBuilder(Endianness.LittleEndian);
        // Forty Int32 appends of 4 bytes each give 160 bytes, and the last value, 39, starts at
        // offset 156.
        for (var i = 0; i < 40; i++) big.Append(i);
        Assert.Equal(160, big.Length);
        Assert.Equal(39, BinaryConverter.ToInt32(big.ToArray(), 156, Endianness.LittleEndian));

        // The two builders have different byte orders but the same bytes 1 2, so they must be
        // equal and hash alike. Equality goes by content alone.
        var a = new ByteArrayBuilder(Endianness.LittleEndian, [1, 2]);
        var b = new ByteArrayBuilder(Endianness.BigEndian).Append((byte)1).Append((byte)2);
        Assert.True(a.Equals(b));
        Assert.Equal(a.GetHashCode(), b.GetHashCode());
        // After Clear, b is empty and no longer equals a; Assert.Empty enumerates the builder.
        b.Clear();
        Assert.False(a.Equals(b));
        Assert.Empty(b);
    }

    [Theory]
    [InlineData(CompressionAlgorithm.Deflate)]
    [InlineData(CompressionAlgorithm.GZip)]
    public void Compression_RoundTripsBuffersAndStrings(CompressionAlgorithm algorithm)
    {
        // 500 copies of one phrase must compress to less than a tenth of the text's length in
        // chars.
        var text = string.Concat(Enumerable.Repeat("Weldevik ÄÖ ", 500));
        var packed = Compression.CompressString(algorithm, text)!;
        Assert.True(packed.Length < text.Length / 10);
        Assert.Equal(text, Compression.DecompressString(algorithm, packed));
        var data = Enumerable.Range(0, 10000).Select(i => (byte)(i % 7)).ToArray();
        Assert.Equal(data, Compression.DecompressBuffer(algorithm, Compression.CompressBuffer(algorithm, data)));
        // A string compressed with Encoding.Unicode round trips when the same encoding is given
        // for decompressing.
        Assert.Equal(text, Compression.DecompressString(algorithm, Compression.CompressString(algorithm, text, Encoding.Unicode), Encoding.Unicode));
    }

    [Fact]
    public void Compression_KeepsNullAndEmptyAndRejectsUnknownAlgorithm()
    {
        // A null buffer compresses to null, an empty string to an empty array, and an empty array
        // decompresses to "". The undefined algorithm 9 throws some ArgumentException.
        Assert.Null(Compression.CompressBuffer(CompressionAlgorithm.GZip, null));
        Assert.Empty(Compression.CompressString(CompressionAlgorithm.GZip, "")!);
        Assert.Equal("", Compression.DecompressString(CompressionAlgorithm.Deflate, []));
        Assert.ThrowsAny<ArgumentException>(() => Compression.CompressBuffer((CompressionAlgorithm)9, [1]));
    }
}
