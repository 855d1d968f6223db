/*
 * Builds one Sample graph for the format tests and checks a deserialized copy against it. Create
 * sets every field, lets Owner and Friend share one Person, and points Self back at the sample, so
 * a serializer must keep object identity and cycles. AssertEquivalent checks those links with
 * Assert.Same on the copy alone. The helper types cover a data contract with a renamed and an
 * unmarked member, a struct, an Enumeration subclass and an ISerializable type.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Tests.Serialization;

/// <summary>An object graph reaching most kinds of value the serializers handle, shared by the format tests.</summary>
public class Sample
{
    public int Number;
    public bool Flag;
    public string Text;
    public DateTime When;
    public Guid Id;
    public decimal Price;
    public double? Maybe;
    public DayOfWeek Day;
    public TimeSpan Span;
    public Uri Link;
    public int[] Numbers;
    public List<string> Names;
    public Dictionary<string, int> Counts;
    public Person Owner;
    public Person Friend;
    public Point Location;
    public Sample Self;
    public Type Kind;
    public MemberInfo Member;
    public Exception Error;
    public Color Color;
    public Token Token;

    public static Sample Create()
    {
        // Person is a DataContract and Secret has no DataMember, so Secret is expected to come
        // back null.
        var owner = new Person { Name = "Ann", Age = 30, Secret = "not kept" };
        // The text holds quotes, angle brackets, an ampersand and CRLF, which XML and JSON writers
        // must escape to round-trip. When carries Utc kind so its kind can be compared too.
        var sample = new Sample
        {
            Number = 42, Flag = true, Text = "a \"quoted\" <text> & more\r\non two lines", When = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc),
            Id = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e"), Price = 12.34m, Maybe = 1.5, Day = DayOfWeek.Friday,
            Span = TimeSpan.FromMinutes(90), Link = new Uri("http://127.0.0.1/path"), Numbers = [1, 2, 3],
            Names = ["x", "y"], Counts = new() { ["a"] = 1, ["b"] = 2 }, Owner = owner, Friend = owner,
            Location = new Point { X = 3, Y = 4 }, Kind = typeof(Dictionary<string, int[]>), Member = typeof(string).GetProperty("Length"),
            Error = new InvalidOperationException("boom"), Color = Color.Blue, Token = new Token("t-1"),
        };
        // This is set after the initializer because the object must exist before it can refer to
        // itself. The cycle is what Assert.Same(actual, actual.Self) checks.
        sample.Self = sample;
        return sample;
    }

    public static void AssertEquivalent(Sample expected, Sample actual)
    {
        // When.Kind is listed separately because DateTime equality compares ticks only and ignores
        // the kind.
        Assert.Equal((expected.Number, expected.Flag, expected.Text, expected.When, expected.When.Kind, expected.Id, expected.Price, expected.Maybe, expected.Day, expected.Span, expected.Link),
            (actual.Number, actual.Flag, actual.Text, actual.When, actual.When.Kind, actual.Id, actual.Price, actual.Maybe, actual.Day, actual.Span, actual.Link));
        Assert.Equal(expected.Numbers, actual.Numbers);
        Assert.Equal(expected.Names, actual.Names);
        Assert.Equal(expected.Counts, actual.Counts);
        // Literals are used instead of expected.Owner because expected.Owner.Secret is set but
        // must not survive.
        Assert.Equal(("Ann", 30, null), (actual.Owner.Name, actual.Owner.Age, actual.Owner.Secret));
        Assert.Same(actual.Owner, actual.Friend);
        Assert.Same(actual, actual.Self);
        Assert.Equal(expected.Location, actual.Location);
        Assert.Equal(expected.Kind, actual.Kind);
        Assert.Equal(expected.Member, actual.Member);
        Assert.Equal("boom", Assert.IsType<InvalidOperationException>(actual.Error).Message);
        // Assert.Same requires Color to read back as the existing static Blue instance, not as a
        // new object with equal values.
        Assert.Same(Color.Blue, actual.Color);
        Assert.Equal("t-1", actual.Token.Value);
    }
}

[DataContract]
public class Person
{
    [DataMember] public string Name { get; set; }
    /// <summary>
    /// Written under the name Years, so readers must map that name back to Age.
    /// </summary>
    [DataMember(Name = "Years")] public int Age { get; set; }
    public string Secret { get; set; }
}

public struct Point
{
    public int X { get; set; }
    public int Y { get; set; }
}

public class Color : Enumeration
{
    public static readonly Color Red = new(1, nameof(Red));
    public static readonly Color Blue = new(2, nameof(Blue));

    private Color(int id, string name) : base(id, name) { }
}

[Serializable]
public class Token : ISerializable
{
    public Token(string value) => Value = value;

    /// <summary>
    /// The deserialization constructor reads the single value that GetObjectData stored under "v".
    /// </summary>
    protected Token(SerializationInfo info, StreamingContext context) => Value = info.GetString("v");

    public string Value { get; }

    public void GetObjectData(SerializationInfo info, StreamingContext context) => info.AddValue("v", Value);
}
