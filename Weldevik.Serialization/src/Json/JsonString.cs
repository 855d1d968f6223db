/*
 * Holds a JSON string value, which may be null, with ordinal equality, conversions to and from
 * string, and a formatter that writes it as a quoted, escaped JSON literal.
 */
using System.Text;

namespace Weldevik.Serialization.Json;

public class JsonString : JsonValue, IEquatable<JsonString>
{
  public static readonly JsonString Empty = new(string.Empty);

  private readonly string? _value;

  public JsonString(string? value)
  {
    _value = value;
  }

  public JsonString(char value)
  {
    // Builds a one-character string.
    _value = new string(value, 1);
  }

  public string? Value => _value;

  public static implicit operator string?(JsonString? value)
    => value?._value;

  public static explicit operator JsonString(string? value)
    => new(value);

  public bool Equals(JsonString? other)
  {
    if (ReferenceEquals(this, other))
      return true;

    if (other is null)
      return false;

    return string.Equals(_value, other._value, StringComparison.Ordinal);
  }

  public override bool Equals(object? obj)
    => Equals(obj as JsonString);

  /// <summary>
  /// A null value hashes to 0, consistent with Equals, where two null-valued instances are equal.
  /// </summary>
  public override int GetHashCode()
    => _value?.GetHashCode() ?? 0;

  public override string? ToString()
    => _value;

  public override object? ToObject()
    => _value;

  /// <summary>
  /// Null or empty gives '\0'; otherwise only the first character is kept, so "abc" gives 'a'.
  /// </summary>
  public char ToChar()
  {
    if (string.IsNullOrEmpty(_value))
      return (char)0;
    return _value[0];
  }

  internal override string Format(JsonSerializationOptions options, int level)
  {
    var escape = options.Escape;

    var sb = new StringBuilder();
    sb.Append('"');

    // A null value is written as an empty string literal, not as JSON null.
    if (_value != null)
    {
      var s = _value.AsSpan();
      foreach (var c in s)
      {
        switch (c)
        {
          case '\"':
            sb.Append("\\\"");
            break;
          case '\\':
            sb.Append("\\\\");
            break;
          case '\b':
            sb.Append("\\b");
            break;
          case '\f':
            sb.Append("\\f");
            break;
          case '\n':
            sb.Append("\\n");
            break;
          case '\r':
            sb.Append("\\r");
            break;
          case '\t':
            sb.Append("\\t");
            break;
          default:
            if (c < ' ' || (c >= 128 && escape))
            {
              sb.Append("\\u");
              sb.Append(CharToHex(c));
            }
            else
            {
              sb.Append(c);
            }

            break;
        }
      }
    }

    sb.Append('"');
    return sb.ToString();
  }

  /// <summary>
  /// Takes the four 4-bit groups from high to low, so 'é' (0xE9) becomes 00e9. Characters above
  /// U+FFFF arrive as two UTF-16 chars and are escaped one at a time.
  /// </summary>
  private static char[] CharToHex(int ch)
  {
    return new[] {
        GetHexChar((ch >> 12) & 15),
        GetHexChar((ch >> 8) & 15),
        GetHexChar((ch >> 4) & 15),
        GetHexChar(ch & 15)};
  }

  /// <summary>
  /// Digits 0 to 9 map to '0' to '9' (48 + value); 10 to 15 map to 'a' to 'f' (87 + 10 = 97, 'a').
  /// </summary>
  private static char GetHexChar(int value)
  {
    if (value < 0 || value > 9)
      return (char)(87 + value);
    return (char)(48 + value);
  }
}
