/*
 * Round-trips the shared sample graph through the static byte-array helpers and through a
 * big-endian DefaultBinarySerializer, using both a rewound stream and byte arrays. It then checks
 * that a two-dimensional int array keeps its shape and values.
 */
using Weldevik.IO;
using Weldevik.Serialization;

namespace Weldevik.Tests.Serialization;

public class BinarySerializationTests
{
    [Fact]
    public void SerializerAndDefaultBinarySerializer_RoundTripAnObjectGraph()
    {
        var sample = Sample.Create();
        Sample.AssertEquivalent(sample, Serializer.DeserializeFromByteArray<Sample>(Serializer.SerializeToByteArray(sample)));

        var serializer = new DefaultBinarySerializer(new BinarySerializationOptions { Endianness = Endianness.BigEndian });
        using var stream = new MemoryStream();
        serializer.Write(stream, sample);
        // Write leaves the stream positioned at its end, so Read would find no data without this
        // rewind.
        stream.Position = 0;
        Sample.AssertEquivalent(sample, serializer.Read<Sample>(stream));
        Sample.AssertEquivalent(sample, serializer.ReadFromByteArray<Sample>(serializer.WriteToByteArray(sample)));

        var grid = Serializer.DeserializeFromByteArray<int[,]>(Serializer.SerializeToByteArray(new[,] { { 1, 2, 3 }, { 4, 5, 6 } }));
        Assert.Equal((2, 3, 6), (grid.GetLength(0), grid.GetLength(1), grid[1, 2]));
    }
}
