/*
 * Holds JSON properties in a private Dictionary and exposes them as an IDictionary, with null
 * checks on keys and values on the public members. The typed Get helpers all go through the
 * generic TryGetValue, which succeeds only when the stored value is of the requested JsonValue
 * subtype, and otherwise they return the caller's default. ToObject turns the properties into an
 * ExpandoObject, converting each value through its own ToObject. Format writes the properties as
 * text, taking separators, indentation and an optional key ordering from JsonSerializationOptions.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Numerics;
using System.Text;
using Weldevik.Diagnostics;

namespace Weldevik.Serialization.Json;

public class JsonObject : JsonValue, IDictionary<string, JsonValue>
{
  /// <summary>
  /// Uses the default string comparer, so keys are case-sensitive and each name appears at most
  /// once.
  /// </summary>
  private readonly Dictionary<string, JsonValue> _dictionary = new();

  public JsonObject()
  {
  }

  /// <summary>
  /// Items are stored by indexer assignment, so a repeated key keeps its last value instead of
  /// throwing.
  /// </summary>
  public JsonObject(IEnumerable<KeyValuePair<string, JsonValue>> items)
  {
    Checks.CheckArgNotNull(items, nameof(items));
    foreach (var item in items)
      _dictionary[item.Key] = item.Value;
  }

  public JsonObject(params KeyValuePair<string, JsonValue>[] items)
  {
    Checks.CheckArgNotNull(items, nameof(items));
    foreach (var item in items)
      _dictionary[item.Key] = item.Value;
  }

  public bool IsEmpty => _dictionary.Count == 0;

  public int Count => _dictionary.Count;

  public bool IsReadOnly => false;

  public ICollection<string> Keys => _dictionary.Keys;

  public ICollection<JsonValue> Values => _dictionary.Values;

  public JsonValue this[string key]
  {
    get {
      Checks.CheckArgNotNull(key, nameof(key));
      // The Dictionary indexer throws KeyNotFoundException for a missing key; the Get helpers
      // avoid this by going through TryGetValue.
      return _dictionary[key];
    }
    set {
      Checks.CheckArgNotNull(key, nameof(key));
      Checks.CheckArgNotNull(value, nameof(value));
      _dictionary[key] = value;
    }
  }

  /// <summary>
  /// Unlike the indexer setter, which replaces an existing value, Add throws when the key is
  /// already present.
  /// </summary>
  public void Add(string key, JsonValue value)
  {
    Checks.CheckArgNotNull(key, nameof(key));
    Checks.CheckArgNotNull(value, nameof(value));
    _dictionary.Add(key, value);
  }

  public void Clear()
  {
    _dictionary.Clear();
  }

  public bool ContainsKey(string key)
  {
    Checks.CheckArgNotNull(key, nameof(key));
    return _dictionary.ContainsKey(key);
  }

  /// <summary>
  /// A property of another kind counts as absent: if "a" holds a JsonNumber, GetArray("a") returns
  /// defaultValue rather than failing.
  /// </summary>
  public JsonArray? GetArray(string name, JsonArray? defaultValue = null)
  {
    return TryGetValue(name, out JsonArray? value)
      ? value
      : defaultValue;
  }

  public JsonObject? GetObject(string name, JsonObject? defaultValue = null)
  {
    return TryGetValue(name, out JsonObject? value)
      ? value
      : defaultValue;
  }

  /// <summary>
  /// A missing key, or a value that is not a JsonBoolean such as the string "true", yields
  /// defaultValue.
  /// </summary>
  public bool GetBoolean(string name, bool defaultValue = false)
  {
    return TryGetValue(name, out JsonBoolean? value)
      ? value.Value
      : defaultValue;
  }

  /// <summary>
  /// Any range handling for the target type lies in JsonNumber's conversion method, not here; this
  /// and the numeric getters below only choose between that result and the default.
  /// </summary>
  public sbyte GetSByte(string name, sbyte defaultValue = 0)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToSByte()
      : defaultValue;
  }

  public short GetInt16(string name, short defaultValue = 0)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToInt16()
      : defaultValue;
  }

  public int GetInt32(string name, int defaultValue = 0)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToInt32()
      : defaultValue;
  }

  public long GetInt64(string name, long defaultValue = 0)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToInt64()
      : defaultValue;
  }

  public byte GetByte(string name, byte defaultValue = 0)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToByte()
      : defaultValue;
  }

  public ushort GetUInt16(string name, ushort defaultValue = 0)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToUInt16()
      : defaultValue;
  }

  public uint GetUInt32(string name, uint defaultValue = 0)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToUInt32()
      : defaultValue;
  }

  public ulong GetUInt64(string name, ulong defaultValue = 0)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToUInt64()
      : defaultValue;
  }

  public float GetSingle(string name, float defaultValue = 0)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToSingle()
      : defaultValue;
  }

  public double GetDouble(string name, double defaultValue = 0)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToDouble()
      : defaultValue;
  }

  public decimal GetDecimal(string name, decimal defaultValue = 0)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToDecimal()
      : defaultValue;
  }

  public BigInteger GetBigInteger(string name, BigInteger defaultValue = default)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToBigInteger()
      : defaultValue;
  }

  public Complex GetComplex(string name, Complex defaultValue = default)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToComplex()
      : defaultValue;
  }

  public Half GetHalf(string name, Half defaultValue = default)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToHalf()
      : defaultValue;
  }

  public Int128 GetInt128(string name, Int128 defaultValue = default)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToInt128()
      : defaultValue;
  }

  public UInt128 GetUInt128(string name, UInt128 defaultValue = default)
  {
    return TryGetValue(name, out JsonNumber? value)
      ? value.ToUInt128()
      : defaultValue;
  }

  /// <summary>
  /// Anything other than a JsonString under the name yields defaultValue.
  /// </summary>
  public string? GetString(string name, string? defaultValue = null)
  {
    return TryGetValue(name, out JsonString? value)
      ? value.Value
      : defaultValue;
  }

  public bool Remove(string key)
  {
    Checks.CheckArgNotNull(key, nameof(key));
    return _dictionary.Remove(key);
  }

  /// <summary>
  /// Nested JsonObject values come back as nested ExpandoObjects, because each value's ToObject is
  /// called; properties are added in dictionary order, not in PropertyComparer order.
  /// </summary>
  public override object ToObject()
  {
    IDictionary<string, object> result = new ExpandoObject();

    foreach (var item in this)
    {
      var propertyName = item.Key;
      var propertyValue = item.Value.ToObject();
      result.Add(propertyName, propertyValue);
    }

    return result;
  }

  /// <summary>
  /// On a miss, value is set to JsonNull.Value rather than null, so callers must test the returned
  /// bool to tell a missing key from a stored JSON null.
  /// </summary>
  public bool TryGetValue(string key, [MaybeNullWhen(false)] out JsonValue value)
  {
    Checks.CheckArgNotNull(key, nameof(key));
    bool result = _dictionary.TryGetValue(key, out JsonValue? v);
    value = v ?? JsonNull.Value;
    return result;
  }

  /// <summary>
  /// Returns false both for a missing key and for a value of another subtype; a null key is
  /// rejected by Dictionary.TryGetValue itself.
  /// </summary>
  public bool TryGetValue<T>(string key, [NotNullWhen(true)] out T? value)
      where T : JsonValue
  {
    if (_dictionary.TryGetValue(key, out JsonValue? jsonValue) && jsonValue is T v)
    {
      value = v;
      return true;
    }

    value = null;
    return false;
  }

  /// <summary>
  /// With Indent false and all four separator strings empty, properties a and b whose values format
  /// as 1 and 2 give {"a":1,"b":2}.
  /// </summary>
  internal override string Format(JsonSerializationOptions options, int level)
  {
    var sb = new StringBuilder();
    sb.Append('{');

    // An empty object always formats as "{}", with no newline even when indenting.
    if (_dictionary.Count > 0)
    {
      var nameSeparatorLeadingChars = options.NameSeparatorLeadingChars;
      var nameSeparatorTrailingChars = options.NameSeparatorTrailingChars;
      var valueSeparatorLeadingChars = options.ValueSeparatorLeadingChars;
      var valueSeparatorTrailingChars = options.ValueSeparatorTrailingChars;

      if (options.Indent)
      {
        sb.Append(options.NewLineChars);
        // Properties sit one level deeper than the braces, and that raised level is passed on to
        // nested values.
        level++;
      }

      var first = true;

      foreach (var keyValuePairs in GetKeyValuePairs(options))
      {
        // The comma goes before every property except the first, so no trailing comma appears.
        if (first)
        {
          // Set first to false for next property
          first = false;
        }
        else
        {
          sb.Append(valueSeparatorLeadingChars);
          sb.Append(',');

          // When indenting, the newline takes the place of valueSeparatorTrailingChars after the
          // comma.
          if (options.Indent)
            sb.Append(options.NewLineChars);
          else
            sb.Append(valueSeparatorTrailingChars);
        }

        Indent(sb, options, level);
        // The key is formatted through JsonString so that it is quoted and escaped exactly like a
        // string value.
        sb.Append(new JsonString(keyValuePairs.Key).Format(options, level));
        sb.Append(nameSeparatorLeadingChars);
        sb.Append(':');
        sb.Append(nameSeparatorTrailingChars);
        sb.Append(keyValuePairs.Value.Format(options, level));
      }

      // The level is lowered before indenting so the closing brace lines up with the opening line.
      if (options.Indent)
      {
        sb.Append(options.NewLineChars);
        level--;
        Indent(sb, options, level);
      }
    }

    sb.Append('}');
    return sb.ToString();
  }

  private IEnumerable<KeyValuePair<string, JsonValue>> GetKeyValuePairs(JsonSerializationOptions options)
  {
    // Sorting by PropertyComparer gives a stable output order; without it, the order is whatever
    // the Dictionary enumerates, which the Dictionary does not promise to match insertion order.
    if (options.PropertyComparer is not null)
    {
      return _dictionary.OrderBy(x => x.Key, options.PropertyComparer);
    }

    return _dictionary;
  }

  /// <summary>
  /// These explicit ICollection and IEnumerable members forward straight to the dictionary, without
  /// the Checks calls that the public members make.
  /// </summary>
  void ICollection<KeyValuePair<string, JsonValue>>.Add(KeyValuePair<string, JsonValue> item) => ((ICollection<KeyValuePair<string, JsonValue>>)_dictionary).Add(item);

  bool ICollection<KeyValuePair<string, JsonValue>>.Contains(KeyValuePair<string, JsonValue> item) => ((ICollection<KeyValuePair<string, JsonValue>>)_dictionary).Contains(item);

  void ICollection<KeyValuePair<string, JsonValue>>.CopyTo(KeyValuePair<string, JsonValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, JsonValue>>)_dictionary).CopyTo(array, arrayIndex);

  bool ICollection<KeyValuePair<string, JsonValue>>.Remove(KeyValuePair<string, JsonValue> item) => ((ICollection<KeyValuePair<string, JsonValue>>)_dictionary).Remove(item);

  IEnumerator<KeyValuePair<string, JsonValue>> IEnumerable<KeyValuePair<string, JsonValue>>.GetEnumerator() => ((IEnumerable<KeyValuePair<string, JsonValue>>)_dictionary).GetEnumerator();

  IEnumerator IEnumerable.GetEnumerator() => _dictionary.GetEnumerator();
}
