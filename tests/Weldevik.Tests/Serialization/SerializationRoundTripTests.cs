/*
 * Sends each case through RoundTrip, which writes a value in one of the three static Serializer
 * formats and reads it back as the same type. Theories run every entry in Formats, and the facts
 * use only binary. The cases cover queue and stack order, a member after a queue, an indexer,
 * value tuples, object-typed members, a type with no parameterless constructor, and a custom
 * SerializationBinder.
 */
using System.Runtime.Serialization;
using System.Text;
using Weldevik.Serialization;

namespace Weldevik.Tests.Serialization;

/// <summary>Faults seen in binary, XML and JSON serialization, each checked through the public API.</summary>
public class SerializationRoundTripTests
{
    public static TheoryData<string> Formats => new() { "binary", "xml", "json" };

    /// <summary>
    /// Any format string other than binary or json falls through to XML, so a misspelt name still
    /// runs as XML.
    /// </summary>
    private static T RoundTrip<T>(string format, T value) => format switch
    {
        "binary" => Serializer.DeserializeFromByteArray<T>(Serializer.SerializeToByteArray(value)),
        "json" => Serializer.DeserializeFromJson<T>(Serializer.SerializeToJson(value)),
        _ => Serializer.DeserializeFromXml<T>(Serializer.SerializeToXml(value)),
    };

    [Theory, MemberData(nameof(Formats))]
    public void QueueAndStack_KeepTheirItemsAndOrder(string format)
    {
        Assert.Equal(new[] { 1, 2, 3 }, RoundTrip(format, new Queue<int>([1, 2, 3])));
        // A stack built from 1, 2, 3 enumerates 3, 2, 1. Getting the same order back means the
        // reader restored the top of the stack where it was.
        Assert.Equal(new[] { 3, 2, 1 }, RoundTrip(format, new Stack<int>([1, 2, 3])));
    }

    [Fact]
    public void QueueInsideAnObject_DoesNotCorruptTheMembersAfterIt()
    {
        // After is written after Items, so a wrong value here would show the queue's data spilling
        // into the next member.
        var box = RoundTrip("binary", new Box { Items = new Queue<string>(["a", "b"]), After = 7 });
        Assert.Equal(new[] { "a", "b" }, box.Items);
        Assert.Equal(7, box.After);
    }

    [Theory, MemberData(nameof(Formats))]
    public void ClassWithIndexerAndValueTuple_Serialize(string format)
    {
        // The indexer is a property that takes a parameter and has no setter. The serializer must
        // skip it without failing so that A survives.
        Assert.Equal(5, RoundTrip(format, new WithIndexer { A = 5 }).A);
        Assert.Equal((1, "a"), RoundTrip(format, (1, "a")));
    }

    [Theory, MemberData(nameof(Formats))]
    public void MembersDeclaredAsObject_KeepTheirRuntimeValues(string format)
    {
        // Each object-typed member holds a different runtime kind: a string, a boxed int, a class,
        // null and a dictionary. The asserts require each to come back as that kind, so Equal(5,
        // ...) fails on any other numeric type.
        var result = RoundTrip(format, new Holder { Value = "hi", Number = 5, Nested = new Box { After = 2 }, Empty = null, Map = new Dictionary<string, int> { ["k"] = 1 } });
        Assert.Equal(new Dictionary<string, int> { ["k"] = 1 }, result.Map);
        Assert.Equal("hi", result.Value);
        Assert.Equal(5, result.Number);
        Assert.Equal(2, Assert.IsType<Box>(result.Nested).After);
        Assert.Null(result.Empty);
    }

    [Fact]
    public void TypeWithoutParameterlessConstructor_ReadsBackInBinary()
    {
        // NoDefault has only a constructor that takes x, so the reader cannot call new
        // NoDefault(), yet X must still read back as 9.
        Assert.Equal(9, RoundTrip("binary", new NoDefault(9)).X);
    }

    [Fact]
    public void BinarySerializationBinder_NamesAndResolvesTheTypes()
    {
        var options = new BinarySerializationOptions { SerializationBinder = new RenamingBinder() };
        // Serializing as object means the root's type must be written, and the binder supplies the
        // name for it.
        var bytes = Serializer.SerializeToByteArray<object>(new Box { After = 3 }, options);

        // Finding my-box in the UTF-8 text shows that the binder's name was written as plain
        // characters.
        Assert.Contains("my-box", Encoding.UTF8.GetString(bytes));
        Assert.Equal(3, Assert.IsType<Box>(Serializer.DeserializeFromByteArray<object>(bytes, options)).After);
    }

    public class Box
    {
        public Queue<string> Items { get; set; }
        public int After { get; set; }
    }

    public class WithIndexer
    {
        public int A { get; set; }
        public int this[int i] => i + A;
    }

    public class Holder
    {
        public object Value { get; set; }
        public object Number { get; set; }
        public object Nested { get; set; }
        public object Empty { get; set; }
        public object Map { get; set; }
    }

    public class NoDefault
    {
        public NoDefault(int x) => X = x;
        public int X { get; set; }
    }

    private sealed class RenamingBinder : SerializationBinder
    {
        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = null;
            // Every type except Box keeps its assembly-qualified name, which BindToType resolves
            // through Type.GetType, so the two methods stay inverses of each other.
            typeName = serializedType == typeof(Box) ? "my-box" : serializedType.AssemblyQualifiedName;
        }

        public override Type BindToType(string assemblyName, string typeName)
            => typeName == "my-box" ? typeof(Box) : Type.GetType(typeName);
    }
}
