using Weldevik.Serialization;

namespace Weldevik.Tests.Serialization;

public class BinarySerializationTests
{
    [Fact]
    public void ByteArray_RoundTripsPrimitivesAndCollections()
    {
        var bytes = Serializer.SerializeToByteArray(new List<int> { 1, 2, 3 });
        Assert.Equal(new List<int> { 1, 2, 3 }, Serializer.DeserializeFromByteArray<List<int>>(bytes));
        Assert.Equal("text", Serializer.DeserializeFromByteArray<string>(Serializer.SerializeToByteArray("text")));
    }
}
