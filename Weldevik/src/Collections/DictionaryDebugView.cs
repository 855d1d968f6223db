/*
 * Debugger display that copies a dictionary's pairs into an array, hiding the root so pairs show
 * directly.
 */
using System.Diagnostics;

namespace Weldevik.Collections;

internal class DictionaryDebugView<TKey, TValue>
{
    private readonly IDictionary<TKey, TValue> _dictionary;

    public DictionaryDebugView(IDictionary<TKey, TValue> dictionary)
    {
        _dictionary = dictionary;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    public KeyValuePair<TKey, TValue>[] Items
    {
        get
        {
            // Sized from Count, then filled by CopyTo starting at index 0.
            var items = new KeyValuePair<TKey, TValue>[_dictionary.Count];
            _dictionary.CopyTo(items, 0);
            return items;
        }
    }
}
