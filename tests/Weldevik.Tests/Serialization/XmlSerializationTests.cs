/*
 * Round-trips the shared sample through the static XML helpers and through XmlSerializer instances
 * built from compact and printable options. Compact output must have no newline before a tag, and
 * printable output must indent with two spaces. The second test writes a derived object typed as
 * its base and as object and expects the derived type back.
 */
using Weldevik.Serialization;
using static Weldevik.Tests.Json.JsonSerializationTests;

namespace Weldevik.Tests.Serialization;

public class XmlSerializationTests
{
    [Fact]
    public void SerializerAndXmlSerializer_RoundTripAnObjectGraph()
    {
        var sample = Sample.Create();
        Sample.AssertEquivalent(sample, Serializer.DeserializeFromXml<Sample>(Serializer.SerializeToXml(sample)));

        var compact = new XmlSerializer(XmlSerializationOptions.CreateCompactOptions());
        var text = compact.WriteToString(sample);
        Assert.DoesNotContain("\n<", text);
        Sample.AssertEquivalent(sample, compact.ReadFromString<Sample>(text));

        var printable = new XmlSerializer(XmlSerializationOptions.CreatePrintableOptions());
        var stream = new MemoryStream();
        printable.Write(stream, sample); // leaves the stream open
        Assert.Contains("\n  <", System.Text.Encoding.UTF8.GetString(stream.ToArray()));
        // ToArray reads the whole buffer without moving Position, which still sits at the end
        // after Write, so Read needs this rewind.
        stream.Position = 0;
        Sample.AssertEquivalent(sample, printable.Read<Sample>(stream));
    }

    [Fact]
    public void RootValue_KeepsItsOwnType()
    {
        var dog = new Dog { Name = "root", Barks = true };
        var animal = Assert.IsType<Dog>(Serializer.DeserializeFromXml<Animal>(Serializer.SerializeToXml<Animal>(dog)));
        Assert.Equal(("root", true), (animal.Name, animal.Barks));
        Assert.True(Assert.IsType<Dog>(Serializer.DeserializeFromXml<object>(Serializer.SerializeToXml<object>(dog))).Barks);
    }
}
