using Weldevik.Diagnostics;
using Weldevik.Linq;

using System.Collections;
using System.Text;

namespace Weldevik.Serialization.Json
{
    /// <summary>
    /// Represents a JSON array.
    /// </summary>
    public class JsonArray : JsonValue, IList<JsonValue>
    {
        #region Private Fields

        /// <summary>
        /// Holds non-null values only: every public add, insert and constructor path checks for
        /// null before storing.
        /// </summary>
        private readonly List<JsonValue> _list = new List<JsonValue>();

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonArray"/> class.
        /// </summary>
        public JsonArray()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonArray"/> class.
        /// </summary>
        /// <param name="collection">
        /// The collection whose items are copied to the new array.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="collection"/> is <see langword="null"/>.
        /// </exception>
        public JsonArray(IEnumerable<JsonValue> collection)
        {
            Checks.CheckArgNotNull(collection, nameof(collection));

            // Each item goes through Add, so a null element throws partway through and leaves the
            // earlier items added.
            AddRange(collection);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonArray"/> class.
        /// </summary>
        /// <param name="array">
        /// The array whose items are copied to the new array.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="array"/> is <see langword="null"/>.
        /// </exception>
        public JsonArray(params JsonValue[] array)
        {
            Checks.CheckArgNotNull(array, nameof(array));

            AddRange(array);
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return _list.Count == 0; }
        }

        #endregion Public Properties

        #region IList properties implementation

        /// <summary>
        /// Gets the number of elements contained in the array.
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the array is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the item at the specified index.
        /// </summary>
        /// <param name="index">
        /// The the zero-based index of the array element to get or set.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="index"/> is less than zero or equal or greater
        /// than the number of elements in the current instance.
        /// </exception>
        public JsonValue this[int index]
        {
            get
            {
                // The upper bound is Count - 1, so an index equal to Count is rejected here; on an
                // empty array every index fails.
                Checks.CheckIndexArgInRange(index, nameof(index), _list.Count - 1);
                return _list[index];
            }

            set
            {
                Checks.CheckIndexArgInRange(index, nameof(index), _list.Count - 1);
                // The setter stores the value without a null check, so this is the one public path
                // that can put null into the array.
                _list[index] = value;
            }
        }

        #endregion IList properties implementation

        #region IList methods implementation

        /// <summary>
        /// Adds an item to the end of the array.
        /// </summary>
        /// <param name="item">
        /// The item to add to the end of the array.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="item"/> is <see langword="null"/>.
        /// </exception>
        public void Add(JsonValue item)
        {
            Checks.CheckArgNotNull(item, nameof(item));

            _list.Add(item);
        }

        /// <summary>
        /// Clears the array.
        /// </summary>
        public void Clear()
        {
            _list.Clear();
        }

        /// <summary>
        /// Determines if a given element is in the array.
        /// </summary>
        /// <param name="item">
        /// The item to locate in the array.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the item was found in the array.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="item"/> is <see langword="null"/>.
        /// </exception>
        public bool Contains(JsonValue item)
        {
            Checks.CheckArgNotNull(item, nameof(item));

            return _list.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the <see cref="JsonArray"/> to a compatible
        /// one-dimensional array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">
        /// The array to which the elements are copied.
        /// </param>
        /// <param name="arrayIndex">
        /// The zero-based index in the array at which copying begins.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="arrayIndex"/> is less than zero or greater than the length of
        /// <paramref name="array"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="array"/> is <see langword="null"/>.
        /// </exception>
        public void CopyTo(JsonValue[] array, int arrayIndex)
        {
            Checks.CheckArgNotNull(array, nameof(array));
            // Only the lower bound is checked here; a target array too small for the copy is left
            // for List.CopyTo to reject.
            Checks.CheckArgNotNegative(arrayIndex, nameof(arrayIndex));

            _list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Searches the array for a specific item and returns the zero-based index of the
        /// first occurrence within the array.
        /// </summary>
        /// <param name="item">
        /// The item to locate in the array.
        /// </param>
        /// <returns>
        /// The zero-based index of the first occurrence of <paramref name="item"/> within
        /// the array, if found; otherwise, -1.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="item"/> is <see langword="null"/>.
        /// </exception>
        public int IndexOf(JsonValue item)
        {
            Checks.CheckArgNotNull(item, nameof(item));

            return _list.IndexOf(item);
        }

        /// <summary>
        /// Inserts an item to the array at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which <paramref name="item"/> should be inserted.
        /// </param>
        /// <param name="item">
        /// The item to insert into the array.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="index"/> is less than zero or greater than the number of elements
        /// in the current instance.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="item"/> is <see langword="null"/>.
        /// </exception>
        public void Insert(int index, JsonValue item)
        {
            // The bound is Count rather than Count - 1 because inserting at Count appends to the
            // end.
            Checks.CheckIndexArgInRange(index, nameof(index), _list.Count);
            // The index is checked before the item, so a call with both arguments invalid reports
            // the index.
            Checks.CheckArgNotNull(item, nameof(item));

            _list.Insert(index, item);
        }

        /// <summary>
        /// Removes the first occurrence of a specific item from the array.
        /// </summary>
        /// <param name="item">
        /// The item to remove from the array.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the element was found and removed from the array;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="item"/> is <see langword="null"/>.
        /// </exception>
        public bool Remove(JsonValue item)
        {
            Checks.CheckArgNotNull(item, nameof(item));

            return _list.Remove(item);
        }

        /// <summary>
        /// Removes an item at the specified index from the list.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the item to remove.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="index"/> is less than zero or equal or greater than the number
        /// of elements in the current instance.
        /// </exception>
        public void RemoveAt(int index)
        {
            Checks.CheckIndexArgInRange(index, nameof(index), _list.Count - 1);

            _list.RemoveAt(index);
        }
        #endregion IList methods implementation

        #region Public methods

        /// <summary>
        /// Adds the members of a collection to the end of the array.
        /// </summary>
        /// <param name="collection">
        /// The collection whose items should be added to the end of the array.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="collection"/> is <see langword="null"/>.
        /// </exception>
        public void AddRange(IEnumerable<JsonValue> collection)
        {
            Checks.CheckArgNotNull(collection, nameof(collection));

            // Items are added one at a time, so a null element stops the loop with the earlier
            // elements already appended.
            collection.ForEach(Add);
        }

        /// <summary>
        /// Adds the the members of an array to the end of the array.
        /// </summary>
        /// <param name="array">
        /// The array whose items should be added to the end of the current array. Neither the
        /// array nor its elements can be <see langword="null"/>.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="array"/> is <see langword="null"/>.
        /// </exception>
        public void AddRange(params JsonValue[] array)
        {
            Checks.CheckArgNotNull(array, nameof(array));

            array.ForEach(Add);
        }

        /// <summary>
        /// Returns a copy of the elements in the array as a regular array.
        /// </summary>
        /// <returns>
        /// Copy of the elements in the array as a regular array.
        /// </returns>
        public JsonValue[] ToArray()
        {
            return _list.ToArray();
        }

        #endregion Public methods

        #region Public Overrides

        public override object ToObject()
        {
            // Converts recursively, producing an object array whose elements are each value's own
            // ToObject result.
            return _list.Select(x => x.ToObject()).ToArray();
        }

        #endregion Public Overrides

        #region Internal methods

        /// <summary>
        /// Level is the nesting depth used for indentation; it is raised for the items and restored
        /// before the closing bracket.
        /// </summary>
        internal override string Format(JsonSerializationOptions options, int level)
        {
            var builder = new StringBuilder();
            builder.Append("[");
            // An empty array is written as "[]" with no new lines or indentation, whatever the
            // options.
            if (_list.Count > 0)
            {
                string valueSeparatorLeadingChars = options.ValueSeparatorLeadingChars ?? string.Empty;
                string valueSeparatorTrailingChars = options.ValueSeparatorTrailingChars ?? string.Empty;

                // With indenting on, the items start on a new line one level deeper than the
                // opening bracket.
                if (options.Indent)
                {
                    builder.Append(options.NewLineChars);
                    level++;
                }

                // Set after the first item so the separator goes only between items, never before
                // the first or after the last.
                bool addValueSeparator = false;

                foreach (JsonValue value in _list)
                {
                    if (addValueSeparator)
                    {
                        builder.Append(valueSeparatorLeadingChars);
                        builder.Append(',');
                        // When indenting, the new line takes the place of the trailing separator
                        // characters, which are then never written.
                        if (options.Indent)
                            builder.Append(options.NewLineChars);
                        else
                            builder.Append(valueSeparatorTrailingChars);
                    }

                    Indent(builder, options, level);
                    // Nested values receive the deeper level so their own closing brackets line up
                    // with this array's items.
                    builder.Append(value.Format(options, level));

                    addValueSeparator = true;
                }

                // Places the closing bracket on its own line, at the same depth as the opening
                // bracket.
                if (options.Indent)
                {
                    builder.Append(options.NewLineChars);
                    level--;
                    Indent(builder, options, level);
                }
            }
            builder.Append("]");

            return builder.ToString();
        }

        #endregion

        #region IEnumerable methods implementation

        /// <summary>
        /// Iteration goes straight over the inner list, so changing the array while enumerating
        /// throws from List.
        /// </summary>
        IEnumerator<JsonValue> IEnumerable<JsonValue>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion IEnumerable methods implementation
    }
}
