/*
 * Base of the JSON value tree. Subclasses convert themselves to plain objects and format
 * themselves, while the static members parse text into a tree through JsonParser and Save writes
 * the formatted text out. Format without options uses default options at level 0, and ToString
 * always indents.
 */
using System.Text;
using Weldevik.Diagnostics;
using Weldevik.Serialization.Json.Parser;

namespace Weldevik.Serialization.Json;

public abstract class JsonValue
{
  public abstract object? ToObject();

  internal abstract string Format(JsonSerializationOptions options, int level);

  /// <summary>
  /// The debugger view shows the indented ToString form.
  /// </summary>
  internal string DebugView => ToString();

  public static JsonValue Parse(string text, JsonSerializationOptions? options = null)
  {
    Checks.CheckArgNotNull(text, nameof(text));
    var parser = new JsonParser(text, options);
    return parser.Parse();
  }

  public string Format(JsonSerializationOptions? options = null)
  {
    options ??= new JsonSerializationOptions();
    return Format(options, 0);
  }

  public override string ToString()
  {
    return Format(new JsonSerializationOptions { Indent = true });
  }

  public static JsonValue Load(string value, JsonSerializationOptions? settings = null)
  {
    Checks.CheckArgNotNull(value, nameof(value));
    var parser = new JsonParser(value, settings);
    return parser.Parse();
  }

  public static JsonValue Load(Stream stream, JsonSerializationOptions? options = null)
  {
    Checks.CheckArgNotNull(stream, nameof(stream));

    // Disposing the StreamReader also closes the stream, so the caller's stream cannot be used
    // after Load.
    using var reader = new StreamReader(stream);
    return Load(reader, options);
  }

  public static JsonValue Load(TextReader textReader, JsonSerializationOptions? settings = null)
  {
    Checks.CheckArgNotNull(textReader, nameof(textReader));
    // The whole reader is read into memory before parsing.
    var parser = new JsonParser(textReader.ReadToEnd(), settings);
    return parser.Parse();
  }

  public void Save(Stream stream, JsonSerializationOptions? options = null)
  {
    Checks.CheckArgNotNull(stream, nameof(stream));

    // Disposing the StreamWriter flushes the text and closes the stream.
    using var writer = new StreamWriter(stream);
    Save(writer, options);
  }

  public void Save(TextWriter textWriter, JsonSerializationOptions? options = null)
  {
    Checks.CheckArgNotNull(textWriter, nameof(textWriter));
    var s = Format(options);
    textWriter.Write(s);
  }

  /// <summary>
  /// Appends IndentChars once per level, so level 2 with two spaces adds four. Nothing is added
  /// when Indent is off, level is 0 or less, or IndentChars is empty.
  /// </summary>
  internal static void Indent(StringBuilder sb, JsonSerializationOptions options, int level)
  {
    if (!options.Indent || level <= 0)
      return;

    var indent = options.IndentChars;
    if (string.IsNullOrEmpty(indent))
      return;

    for (var i = 0; i < level; i++)
    {
      sb.Append(indent);
    }
  }
}
