/*
 * Turns JSON text into a JsonValue tree by recursive descent, using a single cursor, _position,
 * into the text. Parse resets the cursor and calls ParseValue, which dispatches on the first
 * character to the object, array, string, literal or number reader; the object and array readers
 * call ParseValue again for each member. Every reader leaves the cursor just past what it
 * consumed, and Error turns the cursor into a line and column. The cursor is instance state, so
 * one parser runs one parse at a time.
 */
using System.Globalization;
using System.Numerics;
using System.Text;

namespace Weldevik.Serialization.Json.Parser;

/// <summary>
/// Reads JSON text into a JsonValue tree. Comments and trailing commas are accepted only when the
/// options allow them; any other departure from JSON throws a JsonException naming the position.
/// </summary>
internal sealed class JsonParser
{
  private readonly string _text;
  private readonly bool _allowComments;
  private readonly bool _allowTrailingCommas;
  private int _position;

  public JsonParser(string text, JsonSerializationOptions? options)
  {
    _text = text;
    _allowComments = options?.AllowComments ?? false;
    _allowTrailingCommas = options?.AllowTrailingCommas ?? false;
  }

  public JsonValue Parse()
  {
    _position = 0;
    var value = ParseValue();
    SkipWhitespace();
    if (_position < _text.Length)
      throw Error("Unexpected text after the JSON value");
    return value;
  }

  private JsonValue ParseValue()
  {
    SkipWhitespace();
    if (_position >= _text.Length)
      throw Error("Unexpected end of JSON text");

    var c = _text[_position];
    switch (c)
    {
      case '{':
        return ParseObject();
      case '[':
        return ParseArray();
      case '"':
        return new JsonString(ParseString());
      case 't':
        ExpectWord("true");
        return JsonBoolean.True;
      case 'f':
        ExpectWord("false");
        return JsonBoolean.False;
      case 'n':
        ExpectWord("null");
        return JsonNull.Value;
      default:
        // A number must start with '-' or a digit, so "+1" and ".5" fail here.
        if (c == '-' || (c >= '0' && c <= '9'))
          return ParseNumber();
        throw Error($"Unexpected character '{c}'");
    }
  }

  private JsonObject ParseObject()
  {
    var result = new JsonObject();
    _position++; // '{'
    SkipWhitespace();
    if (TryConsume('}'))
      return result;

    while (true)
    {
      SkipWhitespace();
      // Peek gives '\0' at the end of the text, so a truncated object stops with this error.
      if (Peek() != '"')
        throw Error("Expected a property name in double quotes");
      var name = ParseString();
      SkipWhitespace();
      if (!TryConsume(':'))
        throw Error("Expected ':' after a property name");
      result[name] = ParseValue();
      SkipWhitespace();
      if (TryConsume('}'))
        return result;
      if (!TryConsume(','))
        throw Error("Expected ',' or '}' in an object");
      SkipWhitespace();
      // After a comma, a '}' means a trailing comma: {"a":1,} is accepted only with
      // AllowTrailingCommas.
      if (Peek() == '}')
      {
        if (!_allowTrailingCommas)
          throw Error("Trailing comma in an object");
        _position++;
        return result;
      }
    }
  }

  private JsonArray ParseArray()
  {
    var result = new JsonArray();
    _position++; // '['
    SkipWhitespace();
    if (TryConsume(']'))
      return result;

    while (true)
    {
      result.Add(ParseValue());
      SkipWhitespace();
      if (TryConsume(']'))
        return result;
      if (!TryConsume(','))
        throw Error("Expected ',' or ']' in an array");
      SkipWhitespace();
      if (Peek() == ']')
      {
        if (!_allowTrailingCommas)
          throw Error("Trailing comma in an array");
        _position++;
        return result;
      }
    }
  }

  private string ParseString()
  {
    _position++; // opening quote
    var sb = new StringBuilder();
    while (true)
    {
      if (_position >= _text.Length)
        throw Error("Unterminated string");
      var c = _text[_position++];
      if (c == '"')
        return sb.ToString();
      if (c < ' ')
        throw Error("Control character in a string");
      if (c != '\\')
      {
        sb.Append(c);
        continue;
      }

      if (_position >= _text.Length)
        throw Error("Unterminated string");
      var e = _text[_position++];
      switch (e)
      {
        case '"': sb.Append('"'); break;
        case '\\': sb.Append('\\'); break;
        case '/': sb.Append('/'); break;
        case 'b': sb.Append('\b'); break;
        case 'f': sb.Append('\f'); break;
        case 'n': sb.Append('\n'); break;
        case 'r': sb.Append('\r'); break;
        case 't': sb.Append('\t'); break;
        case 'u':
          // Exactly four hex digits are required, since the hex style allows no sign or spaces. A
          // surrogate pair arrives as two escapes, each appended as its own char, so the pair
          // rejoins in the result.
          if (_position + 4 > _text.Length
              || !ushort.TryParse(_text.AsSpan(_position, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var code))
            throw Error("Bad \\u escape");
          sb.Append((char)code);
          _position += 4;
          break;
        default:
          // Step back so the reported column is that of the escape letter.
          _position--;
          throw Error($"Bad escape '\\{e}'");
      }
    }
  }

  private JsonNumber ParseNumber()
  {
    var start = _position;
    TryConsume('-');
    // A leading 0 takes no further digits: "01" reads as 0 and leaves the 1, which the caller then
    // rejects.
    if (!TryConsume('0'))
    {
      if (!SkipDigits())
        throw Error("Expected a digit");
    }

    var integral = true;
    if (TryConsume('.'))
    {
      integral = false;
      if (!SkipDigits())
        throw Error("Expected a digit after '.'");
    }
    if (TryConsume('e') || TryConsume('E'))
    {
      integral = false;
      if (!TryConsume('+'))
        TryConsume('-');
      if (!SkipDigits())
        throw Error("Expected a digit in the exponent");
    }

    var s = _text.AsSpan(start, _position - start);
    var culture = CultureInfo.InvariantCulture;
    if (!integral)
    {
      // A fraction that double cannot hold (such as a 28-digit decimal) is kept as decimal.
      var d = double.Parse(s, NumberStyles.Float, culture);
      // In "0.1", the double's "R" text gives 0.1 again, so the value stays a double; "1.0" does
      // too, because decimal equality ignores trailing zeros. "1.2345678901234567890123456789"
      // comes back as 1.2345678901234568, which is unequal, so the decimal is kept.
      if (decimal.TryParse(s, NumberStyles.Float, culture, out var m)
          && decimal.TryParse(d.ToString("R", culture), NumberStyles.Float, culture, out var dm) && dm != m)
        return new JsonNumber(m);
      return new JsonNumber(d);
    }
    // Integers take the narrowest type that fits: 3000000000 becomes a long, 18446744073709551615
    // a ulong (NumberStyles.None lets ulong accept only unsigned text), and anything beyond these
    // a BigInteger.
    if (int.TryParse(s, NumberStyles.AllowLeadingSign, culture, out var i))
      return new JsonNumber(i);
    if (long.TryParse(s, NumberStyles.AllowLeadingSign, culture, out var l))
      return new JsonNumber(l);
    if (ulong.TryParse(s, NumberStyles.None, culture, out var u))
      return new JsonNumber(u);
    return new JsonNumber(BigInteger.Parse(s, NumberStyles.AllowLeadingSign, culture));
  }

  private bool SkipDigits()
  {
    var start = _position;
    while (_position < _text.Length && _text[_position] >= '0' && _text[_position] <= '9')
      _position++;
    return _position > start;
  }

  private void ExpectWord(string word)
  {
    // The comparison fails when fewer than word.Length characters remain, so "tru" at the end of
    // the text is rejected. The character after the word is not checked here, so in "trueX" the X
    // is rejected by the caller.
    if (string.CompareOrdinal(_text, _position, word, 0, word.Length) != 0)
      throw Error($"Unexpected character '{_text[_position]}'");
    _position += word.Length;
  }

  private void SkipWhitespace()
  {
    while (_position < _text.Length)
    {
      var c = _text[_position];
      if (c == ' ' || c == '\t' || c == '\n' || c == '\r')
      {
        _position++;
      }
      else if (c == '/' && _allowComments && _position + 1 < _text.Length && _text[_position + 1] == '/')
      {
        // The '\n' that ends a line comment is left for the next pass of the loop; a comment at
        // the very end of the text simply ends there.
        while (_position < _text.Length && _text[_position] != '\n')
          _position++;
      }
      else if (c == '/' && _allowComments && _position + 1 < _text.Length && _text[_position + 1] == '*')
      {
        var end = _text.IndexOf("*/", _position + 2, StringComparison.Ordinal);
        if (end < 0)
          throw Error("Unterminated comment");
        _position = end + 2;
      }
      else
      {
        return;
      }
    }
  }

  private char Peek() => _position < _text.Length ? _text[_position] : '\0';

  private bool TryConsume(char c)
  {
    // The length check keeps TryConsume('\0') from moving past the end, where Peek also returns
    // '\0'.
    if (Peek() != c || _position >= _text.Length)
      return false;
    _position++;
    return true;
  }

  private JsonException Error(string message)
  {
    var line = 1;
    var column = 1;
    for (var i = 0; i < _position && i < _text.Length; i++)
    {
      if (_text[i] == '\n')
      {
        line++;
        column = 1;
      }
      else
      {
        column++;
      }
    }
    return new JsonException($"{message} at line {line}, column {column}.");
  }
}
