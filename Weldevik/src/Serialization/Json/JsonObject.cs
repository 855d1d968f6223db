using System.Collections;
using System.Numerics;
using System.Dynamic;
using System.Text;
using Weldevik.Diagnostics;
using Weldevik.Linq;

namespace Weldevik.Serialization.Json
{
    /// <summary>
    /// Represents a JSON object.
    /// </summary>
    public class JsonObject : JsonValue, IDictionary<string, JsonValue>
    {
        #region Private Fields

        /// <summary>
        /// Values are kept non-null by the public setters, Add and TryGetValue paths; the
        /// constructors and the explicit ICollection Add store pairs without a null check.
        /// </summary>
        private readonly Dictionary<string, JsonValue> _dictionary = new Dictionary<string, JsonValue>();

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonObject"/> class.
        /// </summary>
        public JsonObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonObject"/> class.
        /// </summary>
        /// <param name="items">
        /// The <see cref="KeyValuePair{TKey, TValue}"/>s whose items are copied to the new object.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="items"/> is <see langword="null"/>.
        /// </exception>
        public JsonObject(IEnumerable<KeyValuePair<string, JsonValue>> items)
        {
            Checks.CheckArgNotNull(items, nameof(items));

            foreach (KeyValuePair<string, JsonValue> item in items)
            {
                // The indexer overwrites, so a duplicate key keeps the last value instead of
                // throwing, and null values are stored unchecked.
                _dictionary[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonObject"/> class.
        /// </summary>
        /// <param name="items">
        /// The <see cref="KeyValuePair{TKey, TValue}"/>s whose items are copied to the new object.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="items"/> is <see langword="null"/>.
        /// </exception>
        public JsonObject(params KeyValuePair<string, JsonValue>[] items)
        {
            Checks.CheckArgNotNull(items, nameof(items));

            foreach (KeyValuePair<string, JsonValue> item in items)
            {
                // Same overwrite rule as the enumerable constructor: with repeated keys the last
                // pair wins.
                _dictionary[item.Key] = item.Value;
            }
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return _dictionary.Count == 0; }
        }
        #endregion Public Properties

        #region IDictionary properties implementation

        /// <summary>
        /// Gets the number of items actually contained in the dictionary.
        /// </summary>
        public int Count
        {
            get { return _dictionary.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the dictionary is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a <see cref="ICollection{TKey}"/> containing the keys of the dictionary, without any
        /// particular order.
        /// </summary>
        public ICollection<string> Keys
        {
            get { return _dictionary.Keys; }
        }

        /// <summary>
        /// Gets a <see cref="ICollection{TKey}"/> containing the values in the dictionary, without
        /// any particular order.
        /// </summary>
        public ICollection<JsonValue> Values
        {
            get { return _dictionary.Values; }
        }

        /// <summary>
        /// Gets or sets the item associated with the specified key.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="key"/> is <see langword="null"/>.
        /// <para>-or-</para>
        /// The property is set and <c>value</c> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="KeyNotFoundException">
        /// The property is retrieved and <c>key</c> does not exist in the dictionary.
        /// </exception>
        public JsonValue this[string key]
        {
            get
            {
                Checks.CheckArgNotNull(key, nameof(key));

                // A missing key throws KeyNotFoundException; use TryGetValue or the typed getters
                // for optional members.
                return _dictionary[key];
            }

            set
            {
                Checks.CheckArgNotNull(key, nameof(key));
                Checks.CheckArgNotNull(value, nameof(value));

                // Setting an existing key replaces its value, unlike Add, which throws on a
                // duplicate.
                _dictionary[key] = value;
            }
        }
        #endregion IDictionary properties implementation

        #region IDictionary methods implementation

        /// <summary>
        /// Adds a key and value to the dictionary.
        /// </summary>
        /// <param name="key">
        /// The object to use as the key of the element to add.
        /// </param>
        /// <param name="value">
        /// The object to use as the value of the element to add.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="key"/> or <paramref name="value"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An element with the specified <paramref name="key"/> already exists in the dictionary.
        /// </exception>
        public void Add(string key, JsonValue value)
        {
            Checks.CheckArgNotNull(key, nameof(key));
            Checks.CheckArgNotNull(value, nameof(value));

            // Dictionary.Add throws ArgumentException when the key already exists.
            _dictionary.Add(key, value);
        }

        /// <summary>
        /// Removes all items from the dictionary.
        /// </summary>
        public void Clear()
        {
            _dictionary.Clear();
        }

        /// <summary>
        /// Determines whether this instance contains a specific key.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="key"/> is <see langword="null"/>.
        /// </exception>
        public bool ContainsKey(string key)
        {
            Checks.CheckArgNotNull(key, nameof(key));

            return _dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Removes an item with the specified key from the dictionary.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="key"/> is <see langword="null"/>.
        /// </exception>
        public bool Remove(string key)
        {
            Checks.CheckArgNotNull(key, nameof(key));

            return _dictionary.Remove(key);
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="value">
        /// When this method returns, contains the value associated with the specified if found;
        /// if <paramref name="key"/> was not found then <paramref name="value"/> is set to null.
        /// The value can be <see langword="null"/>.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if found and a valid value exists for <paramref name="key"/>;
        /// otherwise <see langword="false"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="key"/> is <see langword="null"/>.
        /// </exception>
        public bool TryGetValue(string key, out JsonValue value)
        {
            Checks.CheckArgNotNull(key, nameof(key));

            // The null-forgiving operator covers a missing key, in which case value is null
            // despite the non-nullable signature.
            return _dictionary.TryGetValue(key, out value!);
        }

        #endregion IDictionary methods implementation

        #region Public methods

        /// <summary>
        /// Gets a collection value if exists.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value is returned if no value is found for the specified key
        /// or if there is a type mismatch. Default value is null.
        /// </param>
        /// <returns>
        /// The collection.
        /// </returns>
        public JsonArray? GetArray(string name, JsonArray? defaultValue = null)
        {
            // A present key holding a value of another type, such as a string, also returns the
            // default.
            return TryGetValue(name, out JsonArray? value) ? value : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="JsonObject"/> value if exists.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value is returned if no value is found for the specified key
        /// or if there is a type mismatch. Default value is null.
        /// </param>
        /// <returns>
        /// The <see cref="JsonObject"/>.
        /// </returns>
        public JsonObject? GetObject(string name, JsonObject? defaultValue = null)
        {
            return TryGetValue(name, out JsonObject? value) ? value : defaultValue;
        }

        /// <summary>
        /// Gets a bool value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public bool GetBoolean(string name, bool defaultValue = false)
        {
            // A key holding a non-boolean value, such as the string "true", gives the default
            // rather than being converted.
            return TryGetValue(name, out JsonBoolean? value) ? value.Value : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="sbyte"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public sbyte GetSByte(string name, sbyte defaultValue = default)
        {
            // Any JsonNumber is accepted here, and range handling for values outside sbyte is left
            // to JsonNumber.ToSByte.
            return TryGetValue(name, out JsonNumber? value) ? value.ToSByte() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="short"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public short GetInt16(string name, short defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToInt16() : defaultValue;
        }

        /// <summary>
        /// Gets an <see cref="int"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public int GetInt32(string name, int defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToInt32() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="long"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public long GetInt64(string name, long defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToInt64() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="byte"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public byte GetByte(string name, byte defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToByte() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="ushort"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public ushort GetUInt16(string name, ushort defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToUInt16() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="uint"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public uint GetUInt32(string name, uint defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToUInt32() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="ulong"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public ulong GetUInt64(string name, ulong defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToUInt64() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="float"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public float GetSingle(string name, float defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToSingle() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="double"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public double GetDouble(string name, double defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToDouble() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="decimal"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public decimal GetDecimal(string name, decimal defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToDecimal() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="BigInteger"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public BigInteger GetBigInteger(string name, BigInteger defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToBigInteger() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="Complex"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public Complex GetComplex(string name, Complex defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToComplex() : defaultValue;
        }
        /// <summary>
        /// Gets a <see cref="Half"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public Half GetHalf(string name, Half defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToHalf() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="Int128"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public Int128 GetInt128(string name, Int128 defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToInt128() : defaultValue;
        }

        /// <summary>
        /// Gets a <see cref="UInt128"/> value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public UInt128 GetUInt128(string name, UInt128 defaultValue = default)
        {
            return TryGetValue(name, out JsonNumber? value) ? value.ToUInt128() : defaultValue;
        }

        /// <summary>
        /// Gets a string value for the specified key.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="defaultValue">
        /// The default value to return if the specified key doesn't exist.
        /// </param>
        /// <returns>
        /// The value for the specified key or <paramref name="defaultValue"/> if the key doesn't exist.
        /// </returns>
        public string? GetString(string name, string? defaultValue = null)
        {
            // JSON null or a number under this key is not a JsonString, so the default is
            // returned.
            return TryGetValue(name, out JsonString? value) ? value.Value : defaultValue;
        }

        /// <summary>
        /// Tries to get a specified type value for a key.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="value">
        /// Resulting value. The <see cref="JsonValue"/> type <see langword="typeparam"/> of this
        /// method might be different than the type of the value associated with <paramref
        /// name="key"/>.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="key"/> exists and is of the type
        /// <see langword="typeparam"/>; otherwise <see langword="false"/>
        /// </returns>
        public bool TryGetValue<T>(string key, out T? value) where T : JsonValue
        {
            // This overload reads the dictionary directly without a null check on the key, so a
            // null key throws from Dictionary.
            if (_dictionary.TryGetValue(key, out JsonValue? obj) && obj is T t)
            {
                value = t;
                return true;
            }
            // A missing key and a type mismatch both end here, and the caller cannot tell them
            // apart.
            value = default;
            return false;
        }

        public override object ToObject()
        {
            // Built through the dictionary interface so members can be added by runtime key names;
            // the caller can then read them dynamically.
            IDictionary<string, object?> expando = new ExpandoObject();

            foreach (KeyValuePair<string, JsonValue> item in this)
            {
                string key = item.Key;
                object? expandoValue = item.Value.ToObject();
                // Keys are unique in the dictionary, so Add never meets a duplicate here.
                expando.Add(key, expandoValue);
            }
            return expando;
        }
        #endregion Public methods

        #region Internal methods

        internal override string Format(JsonSerializationOptions options, int level)
        {
            var builder = new StringBuilder();
            builder.Append("{");
            // An empty object is written as "{}" with no new lines, whatever the options.
            if (_dictionary.Count > 0)
            {
                string nameSeparatorLeadingChars = options.NameSeparatorLeadingChars ?? string.Empty;
                string nameSeparatorTrailingChars = options.NameSeparatorTrailingChars ?? string.Empty;
                string valueSeparatorLeadingChars = options.ValueSeparatorLeadingChars ?? string.Empty;
                string valueSeparatorTrailingChars = options.ValueSeparatorTrailingChars ?? string.Empty;

                if (options.Indent)
                {
                    builder.Append(options.NewLineChars);
                    level++;
                }

                bool addValueSeparator = false;

                // Members come out sorted when a property comparer is set, otherwise in dictionary
                // enumeration order.
                foreach (KeyValuePair<string, JsonValue> pair in GetKeyValuePairs(options))
                {
                    if (addValueSeparator)
                    {
                        builder.Append(valueSeparatorLeadingChars);
                        builder.Append(',');
                        if (options.Indent)
                            builder.Append(options.NewLineChars);
                        else
                            builder.Append(valueSeparatorTrailingChars);
                    }

                    Indent(builder, options, level);
                    builder.Append('\"');
                    // The key is escaped so quotes, backslashes and control characters in a key
                    // stay inside the JSON string.
                    AppendEscaped(builder, pair.Key);
                    builder.Append('\"');
                    builder.Append(nameSeparatorLeadingChars);
                    builder.Append(':');
                    builder.Append(nameSeparatorTrailingChars);
                    // The value is formatted at the current level, so nested objects indent
                    // relative to this member's line.
                    builder.Append(pair.Value.Format(options, level));

                    addValueSeparator = true;
                }

                if (options.Indent)
                {
                    builder.Append(options.NewLineChars);
                    level--;
                    Indent(builder, options, level);
                }
            }
            builder.Append("}");

            return builder.ToString();
        }
        #endregion

        #region Private methods
        private IEnumerable<KeyValuePair<string, JsonValue>> GetKeyValuePairs(JsonSerializationOptions options)
        {
            if (options.PropertyComparer is not null)
            {
                // OrderBy sorts a copy per call, so formatting never reorders the stored members.
                return _dictionary.OrderBy(x => x.Key, options.PropertyComparer);
            }
            return _dictionary;
        }

        private static void AppendEscaped(StringBuilder builder, string value)
        {
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            builder.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            builder.Append(c);
                        break;
                }
            }
        }
        #endregion
        #region IEnumerable methods implementation

        /// <summary>
        /// Unlike the public Add, this path skips the null checks and so can store a null value.
        /// </summary>
        void ICollection<KeyValuePair<string, JsonValue>>.Add(KeyValuePair<string, JsonValue> item)
        {
            ((ICollection<KeyValuePair<string, JsonValue>>)_dictionary).Add(item);
        }

        bool ICollection<KeyValuePair<string, JsonValue>>.Contains(KeyValuePair<string, JsonValue> item)
        {
            return ((ICollection<KeyValuePair<string, JsonValue>>)_dictionary).Contains(item);
        }

        void ICollection<KeyValuePair<string, JsonValue>>.CopyTo(KeyValuePair<string, JsonValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, JsonValue>>)_dictionary).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<string, JsonValue>>.Remove(KeyValuePair<string, JsonValue> item)
        {
            return ((ICollection<KeyValuePair<string, JsonValue>>)_dictionary).Remove(item);
        }

        IEnumerator<KeyValuePair<string, JsonValue>> IEnumerable<KeyValuePair<string, JsonValue>>.GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        #endregion IEnumerable methods implementation
    }
}
