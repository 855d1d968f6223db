using Weldevik.Serialization;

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
        printable.Write(stream, sample); // closes the stream; its bytes stay readable
        var bytes = stream.ToArray();
        Assert.Contains("\n  <", System.Text.Encoding.UTF8.GetString(bytes));
        Sample.AssertEquivalent(sample, printable.Read<Sample>(new MemoryStream(bytes)));
    }

    public class Shape { public string? Name { get; set; } }

    public class Circle : Shape { public double Radius { get; set; } }

    [Fact]
    public void RootValue_KeepsItsOwnType()
    {
        var circle = new Circle { Name = "root", Radius = 4.25 };
        var shape = Assert.IsType<Circle>(Serializer.DeserializeFromXml<Shape>(Serializer.SerializeToXml<Shape>(circle)));
        Assert.Equal(("root", 4.25), (shape.Name, shape.Radius));
        Assert.Equal(4.25, Assert.IsType<Circle>(Serializer.DeserializeFromXml<object>(Serializer.SerializeToXml<object>(circle))).Radius);
    }
}
