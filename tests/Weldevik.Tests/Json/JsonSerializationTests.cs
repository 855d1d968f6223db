/*
 * Tests the JSON path of Serializer and JsonSerializer for typed values. It covers object graphs
 * with dates, enums and collections, compact output, stream reading, primitives and common BCL
 * types. Escaping is checked independently through AssertValidJson and System.Text.Json. Further
 * tests cover shared and cyclic references, runtime types that differ from the declared ones, a
 * renaming SerializationBinder, and reader options for comments and trailing commas. RoundTrip
 * passes the same options to writing and reading, so each test sees one consistent format.
 */
using System.Runtime.Serialization;
using System.Text;
using Weldevik.Serialization;
using JsonException = Weldevik.Serialization.Json.JsonException;

namespace Weldevik.Tests.Json;

public class JsonSerializationTests
{
    public class Order
    {
        public string Name { get; set; }
        public int Count { get; set; }
        public DateTime When { get; set; }
        public ConsoleColor Color { get; set; }
        /// <summary>
        /// The attribute switches this one enum property to its name. Color keeps the default
        /// numeric form, 12 for Red.
        /// </summary>
        [DataFormat(EnumFormat = DataEnumFormat.String)]
        public ConsoleColor NamedColor { get; set; }
        public int[] Numbers { get; set; }
        public List<string> Tags { get; set; }
        public Dictionary<string, int> Map { get; set; }
        /// <summary>
        /// A nested Order of the same type; its unset Child must read back as null.
        /// </summary>
        public Order Child { get; set; }
    }

    public class Node
    {
        public string Name { get; set; }
        /// <summary>
        /// Lets two nodes point at each other, forming a cycle.
        /// </summary>
        public Node Next { get; set; }
    }

    public class Animal
    {
        public string Name { get; set; }
    }

    public class Dog : Animal
    {
        public bool Barks { get; set; }
    }

    public class Pet
    {
        public Animal Animal { get; set; }
    }

    /// <summary>
    /// Writes "dog" for Dog and the full name for other types. On reading it maps only "dog" back
    /// and gives null for any other name.
    /// </summary>
    private sealed class AliasBinder : SerializationBinder
    {
        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = null;
            typeName = serializedType == typeof(Dog) ? "dog" : serializedType.FullName;
        }

        public override Type BindToType(string assemblyName, string typeName)
            => typeName == "dog" ? typeof(Dog) : null;
    }

    /// <summary>
    /// A null options argument means defaults on both sides.
    /// </summary>
    private static T RoundTrip<T>(T value, JsonSerializationOptions options = null)
        => Serializer.DeserializeFromJson<T>(Serializer.SerializeToJson(value, options), options);

    /// <summary>
    /// Parses with System.Text.Json, which throws on invalid text, and disposes the pooled
    /// document.
    /// </summary>
    private static void AssertValidJson(string json)
        => System.Text.Json.JsonDocument.Parse(json).Dispose();

    [Fact]
    public void Serializer_RoundTripsAnObjectGraph()
    {
        // The Utc kind is checked after reading, so the format must carry the kind as well as the
        // time.
        var when = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Utc);
        var order = new Order
        {
            Name = "first", Count = 3, When = when, Color = ConsoleColor.Red, NamedColor = ConsoleColor.Blue,
            Numbers = [1, 2, 3], Tags = ["a", "b"], Map = new() { ["x"] = 1, ["y"] = 2 },
            Child = new Order { Name = "second" },
        };

        var json = Serializer.SerializeToJson(order);
        AssertValidJson(json);
        // The default layout puts a space after each colon, which these Contains checks rely on.
        Assert.Contains("\"NamedColor\": \"Blue\"", json);
        Assert.Contains("\"Color\": 12", json);

        var back = Serializer.DeserializeFromJson<Order>(json);
        Assert.Equal(("first", 3, when, DateTimeKind.Utc), (back.Name, back.Count, back.When, back.When.Kind));
        Assert.Equal((ConsoleColor.Red, ConsoleColor.Blue), (back.Color, back.NamedColor));
        Assert.Equal([1, 2, 3], back.Numbers);
        Assert.Equal(["a", "b"], back.Tags);
        Assert.Equal(order.Map, back.Map);
        Assert.Equal("second", back.Child.Name);
        Assert.Null(back.Child.Child);
    }

    [Fact]
    public void JsonSerializer_WritesCompactTextAndReadsStreams()
    {
        var serializer = new JsonSerializer(JsonSerializationOptions.CreateCompactFormat());
        // The exact string fixes both the property order and the absence of whitespace.
        Assert.Equal("{\"Barks\":true,\"Name\":\"rex\"}", serializer.WriteToString(new Dog { Name = "rex", Barks = true }));

        using var stream = new MemoryStream();
        serializer.Write(stream, new Dog { Name = "rex", Barks = true });
        // Reads from a new stream over the written bytes, because writing leaves the first
        // stream's position at its end.
        var back = serializer.Read<Dog>(new MemoryStream(stream.ToArray()));
        Assert.Equal(("rex", true), (back.Name, back.Barks));
    }

    [Fact]
    public void Serializer_RoundTripsPrimitivesAndBclTypes()
    {
        Assert.Equal(long.MaxValue, RoundTrip(long.MaxValue));
        Assert.Equal(ulong.MaxValue, RoundTrip(ulong.MaxValue));
        Assert.Equal(-1.25e-10, RoundTrip(-1.25e-10));
        // Standard JSON numbers cannot express NaN, yet NaN must survive the trip.
        Assert.Equal(double.NaN, RoundTrip(double.NaN));
        Assert.Equal(79228162514264337593543950335m, RoundTrip(decimal.MaxValue));
        Assert.Equal('x', RoundTrip('x'));
        Assert.True(RoundTrip(true));
        Assert.Null(RoundTrip<int?>(null));
        Assert.Equal(7, RoundTrip<int?>(7));
        var guid = Guid.NewGuid();
        Assert.Equal(guid, RoundTrip(guid));
        Assert.Equal(TimeSpan.FromMinutes(90), RoundTrip(TimeSpan.FromMinutes(90)));
        var offset = new DateTimeOffset(2020, 1, 2, 3, 4, 5, TimeSpan.FromHours(2));
        Assert.Equal(offset, RoundTrip(offset));
        // A root primitive is written bare, and a null root as the literal null, which reads back
        // as null.
        Assert.Equal("42", Serializer.SerializeToJson(42));
        Assert.Equal("null", Serializer.SerializeToJson<Order>(null));
        Assert.Null(Serializer.DeserializeFromJson<Order>("null"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Strings_WithQuotesAndControlCharacters_AreValidJsonAndRoundTrip(bool compact)
    {
        var options = compact ? JsonSerializationOptions.CreateCompactFormat() : null;
        var text = "say \"hi\"\\ \a\b\f\n\r\t\v\u0001 é/";

        var json = Serializer.SerializeToJson(text, options);
        AssertValidJson(json);
        // System.Text.Json reading the same string back shows the escapes are standard ones.
        Assert.Equal(text, System.Text.Json.JsonSerializer.Deserialize<string>(json));
        Assert.Equal(text, Serializer.DeserializeFromJson<string>(json, options));
    }

    [Fact]
    public void Dictionaries_KeepKeysWithQuotesAndNonStringKeys()
    {
        // Keys need the same escaping as values: a quote, a backslash and a newline.
        var map = new Dictionary<string, int> { ["a\"b"] = 1, ["c\\d\n"] = 2 };
        var json = Serializer.SerializeToJson(map);
        AssertValidJson(json);
        Assert.Equal(map, Serializer.DeserializeFromJson<Dictionary<string, int>>(json));

        // JSON names are always strings, so int keys must come back as ints. The null value must
        // survive too.
        var byNumber = new Dictionary<int, string> { [1] = "one", [2] = null };
        Assert.Equal(byNumber, RoundTrip(byNumber));
    }

    [Fact]
    public void CyclicAndSharedReferences_ReadBackAsTheSameInstances()
    {
        var a = new Node { Name = "a" };
        // a → b → a forms a cycle. The round trip must end and restore it, so back.Next.Next is
        // back itself.
        a.Next = new Node { Name = "b", Next = a };

        var back = RoundTrip(a);
        Assert.Equal(("a", "b"), (back.Name, back.Next.Name));
        Assert.Same(back, back.Next.Next);

        var shared = new Node { Name = "s" };
        // The same instance listed twice must come back as one instance, not two copies.
        var list = RoundTrip(new List<Node> { shared, shared });
        Assert.Same(list[0], list[1]);
    }

    [Fact]
    public void DerivedMember_KeepsItsRuntimeType()
    {
        // Animal is declared as the base type, so Barks survives only if the Dog type is recorded.
        var back = RoundTrip(new Pet { Animal = new Dog { Name = "rex", Barks = true } });
        Assert.True(Assert.IsType<Dog>(back.Animal).Barks);
    }

    [Fact]
    public void SerializeToJson_DeclaredAsObject_WritesTheRuntimeObject()
    {
        // Declared as object, the text still holds Dog's members, and reading it as object yields
        // a Dog.
        var json = Serializer.SerializeToJson<object>(new Dog { Name = "rex" });
        Assert.Contains("\"Name\": \"rex\"", json);
        Assert.Equal("rex", Serializer.DeserializeFromJson<Dog>(json).Name);
        Assert.Equal("rex", Assert.IsType<Dog>(Serializer.DeserializeFromJson<object>(json)).Name);
    }

    [Fact]
    public void Exceptions_ReadBackAsTheirRuntimeType()
    {
        // Both the outer and the inner exception come back as their own types, not as Exception.
        var json = Serializer.SerializeToJson<Exception>(new InvalidOperationException("boom", new ArgumentException("inner")));
        var back = Serializer.DeserializeFromJson<Exception>(json);
        Assert.IsType<InvalidOperationException>(back);
        Assert.Equal("boom", back.Message);
        Assert.IsType<ArgumentException>(back.InnerException);
    }

    [Fact]
    public void Options_BinderNamesTypes()
    {
        // The same binder is set for writing and reading so that "dog" resolves.
        var options = new JsonSerializationOptions { SerializationBinder = new AliasBinder() };
        var json = Serializer.SerializeToJson(new Pet { Animal = new Dog { Name = "rex" } }, options);
        Assert.Contains("\"$type\": \"dog\"", json);
        Assert.IsType<Dog>(Serializer.DeserializeFromJson<Pet>(json, options).Animal);
    }

    [Fact]
    public void Options_AllowCommentsAndTrailingCommas_WhenReading()
    {
        // The text holds a block comment, a line comment and a trailing comma, which the default
        // options reject.
        const string text = "[1, /* two */ 2, // three\n 3,]";
        Assert.Throws<JsonException>(() => Serializer.DeserializeFromJson<int[]>(text));

        var options = new JsonSerializationOptions { AllowComments = true, AllowTrailingCommas = true };
        Assert.Equal([1, 2, 3], Serializer.DeserializeFromJson<int[]>(text, options));
        var serializer = new JsonSerializer(options);
        // JsonSerializer applies the same options when reading a stream.
        Assert.Equal([1, 2, 3], serializer.Read<int[]>(new MemoryStream(Encoding.UTF8.GetBytes(text))));
    }

    [Theory]
    [InlineData("{\"Name\": \"x\"")]
    [InlineData("{\"Name\": \"x\",}")]
    [InlineData("{Name: \"x\"}")]
    public void MalformedText_RaisesJsonException(string text)
    {
        // An unclosed object, a trailing comma and an unquoted name are rejected in typed reading
        // too.
        Assert.Throws<JsonException>(() => Serializer.DeserializeFromJson<Node>(text));
    }
}
