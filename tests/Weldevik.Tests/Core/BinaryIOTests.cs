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
        writer.Flush();
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, stream.ToArray()[..4]);

        stream.Position = 0;
        var reader = new BinaryDataReader(stream, Endianness.BigEndian);
        Assert.Equal(0x01020304, reader.ReadInt32());
        Assert.Equal("text", reader.ReadString());
    }
}
