/*
 * Exercises the JSON document model. JsonValue.Parse and Load build JsonObject, JsonArray and
 * value nodes from text, streams and readers, and Format and Save write them back in compact or
 * printable layouts. ToObject and JsonConvert turn trees into plain objects or typed instances and
 * back. Further tests pin down number range and precision, escaping in both directions and the
 * optional reader leniencies. They also check that malformed text raises JsonException naming the
 * position.
 */
using System.Numerics;
using System.Text;
using Weldevik.Serialization;
using Weldevik.Serialization.Json;

namespace Weldevik.Tests.Json;

public class JsonDocumentTests
{
    public class Point
    {
        public int X { get; set; }
        public string Label { get; set; }
    }

    private static readonly JsonSerializationOptions Compact = JsonSerializationOptions.CreateCompactFormat();

    [Fact]
    public void Parse_BuildsTheDocumentModel()
    {
        // The leading space and trailing CRLF check that whitespace around the value is skipped.
        var root = Assert.IsType<JsonObject>(JsonValue.Parse(" {\"name\": \"x\", \"items\": [1, -2.5, true, false, null], \"empty\": {}}\r\n"));

        Assert.Equal("x", root.GetString("name"));
        var items = root.GetArray("items");
        Assert.Equal(5, items.Count);
        Assert.Equal(1, Assert.IsType<JsonNumber>(items[0]).ToInt32());
        Assert.Equal(-2.5, ((JsonNumber)items[1]).ToDouble());
        Assert.Equal([JsonBoolean.True, JsonBoolean.False, JsonNull.Value], items.ToArray()[2..]);
        Assert.True(root.GetObject("empty").IsEmpty);
        // A missing name gives the supplied default instead of failing.
        Assert.Equal(7, root.GetInt32("missing", 7));

        // With no comparer set, properties come out in insertion order.
        Assert.Equal("{\"name\":\"x\",\"items\":[1,-2.5,true,false,null],\"empty\":{}}", root.Format(Compact));
    }

    [Fact]
    public void Format_PrintableIndentsAndSortsWithAComparer()
    {
        var root = new JsonObject { ["b"] = new JsonArray(new JsonNumber(1), new JsonArray()), ["a"] = new JsonObject() };
        var options = JsonSerializationOptions.CreatePrintableFormat();
        // The ordinal comparer puts "a" before "b", although "b" was added first.
        options.PropertyComparer = StringComparer.Ordinal;

        // The printable layout uses CRLF and two-space indents per level, yet writes empty
        // containers as {} and [] on one line.
        Assert.Equal("{\r\n  \"a\": {},\r\n  \"b\": [\r\n    1,\r\n    []\r\n  ]\r\n}", root.Format(options));
    }

    [Fact]
    public void SaveAndLoad_RoundTripThroughStreamsAndReaders()
    {
        var root = new JsonObject { ["list"] = new JsonArray(new JsonString("é"), new JsonNumber(2L)) };
        using var stream = new MemoryStream();
        root.Save(stream, Compact);
        var bytes = stream.ToArray();

        // Compact escapes é, so the saved bytes are plain ASCII.
        Assert.Equal("{\"list\":[\"\\u00e9\",2]}", Encoding.UTF8.GetString(bytes));
        Assert.Equal(root.Format(), JsonValue.Load(new MemoryStream(bytes)).Format());
        // ToString gives text that Load accepts again.
        Assert.Equal(root.Format(), JsonValue.Load(new StringReader(root.ToString())).Format());

        var writer = new StringWriter();
        root.Save(writer);
        Assert.Equal(root.Format(), JsonValue.Load(writer.ToString()).Format());
    }

    [Fact]
    public void ToObject_GivesDictionariesArraysAndValues()
    {
        var result = (IDictionary<string, object>)JsonValue.Parse("{\"a\": [1, \"s\", true, null], \"o\": {\"b\": 2.5}}").ToObject();

        // The array value compares element by element, so 1 comes back as an int and null stays
        // null.
        Assert.Equal(new object[] { 1, "s", true, null }, result["a"]);
        Assert.Equal(2.5, ((IDictionary<string, object>)result["o"])["b"]);
    }

    [Fact]
    public void JsonConvert_ConvertsBetweenObjectsAndDocuments()
    {
        var json = Assert.IsType<JsonObject>(JsonConvert.ToJson(new Point { X = 3, Label = "p" }));
        Assert.Equal(3, json.GetInt32("X"));

        // FromJson reads the tree as edited, not the values the object was made from.
        json["X"] = new JsonNumber(4);
        var back = JsonConvert.FromJson<Point>(json);
        Assert.Equal((4, "p"), (back.X, back.Label));

        Assert.Equal(JsonNull.Value, JsonConvert.ToJson<Point>(null));
        Assert.Null(JsonConvert.FromJson<Point>(null));
    }

    [Fact]
    public void Parse_KeepsEachNumbersRangeAndPrecision()
    {
        // The test expects each integer in the smallest of int, long, ulong and BigInteger that
        // holds it. It expects 1.5e3 as the double 1500.
        var numbers = (JsonArray)JsonValue.Parse("[2147483647, 9223372036854775807, 18446744073709551615, 123456789012345678901234567890, 1.5e3, -0.25, 1.2345678901234567890123456789]");

        Assert.Equal(new object[] { int.MaxValue, long.MaxValue, ulong.MaxValue, BigInteger.Parse("123456789012345678901234567890"), 1500.0, -0.25 },
            numbers.ToArray()[..6].Select(x => x.ToObject()));
        // ToDecimal keeps all 29 significant digits, more than a double can hold.
        Assert.Equal(1.2345678901234567890123456789m, ((JsonNumber)numbers[6]).ToDecimal());
        Assert.Equal(1.2345678901234567890123456789m, Serializer.DeserializeFromJson<decimal>(Serializer.SerializeToJson(1.2345678901234567890123456789m)));
    }

    [Fact]
    public void Strings_AreUnescapedOnParseAndEscapedOnFormat()
    {
        Assert.Equal("\"\\/\b\f\n\r\tA😀", ((JsonString)JsonValue.Parse("\"\\\"\\\\\\/\\b\\f\\n\\r\\t\\u0041\\ud83d\\ude00\"")).Value);

        Assert.Equal("\"a\\u0007\\u000b\\n\\t é\"", new JsonString("a\a\v\n\t é").Format());
        Assert.Equal("\"\\u00e9\"", new JsonString("é").Format(Compact));
        // Property names are escaped like string values. The default layout adds a space after the
        // colon.
        Assert.Equal("{\"a\\\"b\\n\": true}", new JsonObject { ["a\"b\n"] = JsonBoolean.True }.Format());
    }

    [Theory]
    [InlineData("")]
    [InlineData("{\"a\": 1")]
    [InlineData("[1, 2")]
    [InlineData("[1, 2,]")]
    [InlineData("{\"a\": 1,}")]
    [InlineData("{a: 1}")]
    [InlineData("{\"a\" 1}")]
    [InlineData("[1 2]")]
    [InlineData("[1] x")]
    [InlineData("\"open")]
    [InlineData("\"tab\there\"")]
    [InlineData("\"\\x\"")]
    [InlineData("\"\\u12G4\"")]
    [InlineData("01")]
    [InlineData("1.")]
    [InlineData("-")]
    [InlineData("1e")]
    [InlineData("tru")]
    [InlineData("'a'")]
    [InlineData("[1 /* c */]")]
    public void Parse_MalformedText_RaisesJsonException(string text)
    {
        // With default options, the parser rejects empty input and unclosed containers or strings.
        // It also rejects trailing commas, unquoted or single-quoted text, missing colons or
        // commas, trailing text, bad escapes, leading zeros, incomplete numbers or literals and
        // comments.
        Assert.Throws<JsonException>(() => JsonValue.Parse(text));
    }

    [Theory]
    [InlineData("[1, 2,]", false, true)]
    [InlineData("{\"a\": [1, 2], }", false, true)]
    [InlineData("// head\n[1, /* two */ 2]", true, false)]
    public void Parse_AcceptsCommentsAndTrailingCommasWhenAllowed(string text, bool comments, bool commas)
    {
        // Each flag acts alone: comments need only AllowComments, and trailing commas need only
        // AllowTrailingCommas.
        var options = new JsonSerializationOptions { AllowComments = comments, AllowTrailingCommas = commas };
        // Contains lets one check match both the bare array and the object holding it.
        Assert.Contains("[1,2]", JsonValue.Parse(text, options).Format(Compact));
        // An unclosed block comment is still an error even where comments are allowed.
        Assert.Throws<JsonException>(() => JsonValue.Parse("[1 /* open", options));
    }

    [Fact]
    public void Parse_ErrorNamesLineAndColumn()
    {
        var e = Assert.Throws<JsonException>(() => JsonValue.Parse("{\n  \"a\" 1}"));
        Assert.Contains("line 2, column 7", e.Message);
    }
}
