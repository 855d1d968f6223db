/*
 * Keeps an ordered, mutable list of JSON values and writes it out as a JSON array. The
 * constructors and both AddRange overloads feed every item through Add, which rejects null. Reads,
 * searches and removals check their arguments and then delegate to the inner list. Format hands
 * each item the next nesting level, so nested values indent one step further.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Weldevik.Diagnostics;

namespace Weldevik.Serialization.Json;

public class JsonArray : JsonValue, IList<JsonValue> {
	private readonly List<JsonValue> _list = new List<JsonValue>();

	public JsonArray()                                             { }

	public JsonArray(IEnumerable<JsonValue> collection) {
		Checks.CheckArgNotNull(collection, nameof(collection));
		AddRange(collection);
	}

	public JsonArray(params JsonValue[] array) {
		Checks.CheckArgNotNull(array, nameof(array));
		AddRange(array);
	}

	public bool IsEmpty                                     => _list.Count == 0;
	public int  Count                                       => _list.Count;
	public bool IsReadOnly                                  => false;

	public JsonValue this[int index] {
		get {
			// The bound passed is the last valid index, Count - 1, so on an empty array every
			// index fails.
			Checks.CheckIndexArgInRange(index, nameof(index), _list.Count - 1);
			return _list[index];
		}
		set {
			Checks.CheckIndexArgInRange(index, nameof(index), _list.Count - 1);
			_list[index] = value;
		}
	}

	public void Add(JsonValue item) {
		Checks.CheckArgNotNull(item, nameof(item));
		_list.Add(item);
	}

	public void AddRange(IEnumerable<JsonValue> collection) {
		Checks.CheckArgNotNull(collection, nameof(collection));
		// Each item goes through Add, so a null element is rejected, and the items before it stay
		// added.
		collection.ForEach(Add);
	}

	public void AddRange(params JsonValue[] array) {
		Checks.CheckArgNotNull(array, nameof(array));
		array.ForEach(Add);
	}

	public void Clear() {
		_list.Clear();
	}

	public bool Contains(JsonValue item) {
		Checks.CheckArgNotNull(item, nameof(item));
		return _list.Contains(item);
	}

	public void CopyTo(JsonValue[] array, int arrayIndex) {
		Checks.CheckArgNotNull(array, nameof(array));
		Checks.CheckArgNotNegative(arrayIndex, nameof(arrayIndex));
		_list.CopyTo(array, arrayIndex);
	}

	public int IndexOf(JsonValue item) {
		Checks.CheckArgNotNull(item, nameof(item));
		return _list.IndexOf(item);
	}

	public void Insert(int index, JsonValue item) {
		// Unlike the indexer, the bound here is Count, so inserting at index Count appends to the
		// end.
		Checks.CheckIndexArgInRange(index, nameof(index), _list.Count);
		Checks.CheckArgNotNull(item, nameof(item));
		_list.Insert(index, item);
	}

	public bool Remove(JsonValue item) {
		Checks.CheckArgNotNull(item, nameof(item));
		return _list.Remove(item);
	}

	public void RemoveAt(int index) {
		Checks.CheckIndexArgInRange(index, nameof(index), _list.Count - 1);
		_list.RemoveAt(index);
	}

	public JsonValue[] ToArray() {
		return _list.ToArray();
	}

	public override object? ToObject() {
		// Converts each item through its own ToObject, so nested arrays become nested object
		// arrays; an empty array gives an empty object array.
		return _list.Select(x => x.ToObject()).ToArray();
	}

	internal override string Format(JsonSerializationOptions options, int level) {
		StringBuilder sb = new StringBuilder();

		sb.Append('[');

		// An empty array writes "[]" with no newline, whatever the options say.
		if(_list.Count > 0) {
			string prefix = options.ValueSeparatorLeadingChars;
			string suffix = options.ValueSeparatorTrailingChars;

			if(options.Indent) {
				sb.Append(options.NewLineChars);
				// level is a by-value parameter, so raising it here affects only this call's items
				// and the closing indent.
				level++;
			}

			// This flag is false only before the first item, so the separator is written between
			// items only.
			bool addValueSeparator = false;

			// Trace with items 1 and 2: indented, it writes "[", newline, indent at level 1, "1",
			// prefix, ",", newline, indent at level 1, "2", newline, indent at level 0, "]"; not
			// indented, it writes "[1" + prefix + "," + suffix + "2]".
			foreach (JsonValue item in _list) {
				if(addValueSeparator) {
					sb.Append(prefix);
					sb.Append(',');

					if(options.Indent) {
						sb.Append(options.NewLineChars);
					}
					else {
						sb.Append(suffix);
					}
				}

				Indent(sb, options, level);
				sb.Append(item.Format(options, level));
				addValueSeparator = true;
			}

			if(options.Indent) {
				sb.Append(options.NewLineChars);
				level--;
				Indent(sb, options, level);
			}
		}

		sb.Append("]");

		return sb.ToString();
	}

	IEnumerator<JsonValue> IEnumerable<JsonValue>.GetEnumerator() => _list.GetEnumerator();
	IEnumerator            IEnumerable.GetEnumerator()            => _list.GetEnumerator();
}
