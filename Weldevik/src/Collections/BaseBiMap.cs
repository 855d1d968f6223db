/*
 * Keeps a one-to-one map in two dictionaries, one from key to value and one from value to key, so
 * either side can be looked up directly. Derived classes choose the dictionary type through the
 * two factory methods, which are called lazily on first use. Every mutating member updates both
 * dictionaries, keeping each value tied to exactly one key, while reads go to whichever dictionary
 * is keyed by the argument.
 */
using System.Collections;

namespace Weldevik.Collections;

public abstract class BaseBiMap<TKey, TValue> : IDictionary<TKey, TValue>
{
    /// <summary>
    /// Created on first access; with thread safety on, concurrent first callers all receive the
    /// same dictionary.
    /// </summary>
    private readonly Lazy<IDictionary<TKey, TValue>> _forwardMap;
    private readonly Lazy<IDictionary<TValue, TKey>> _backwardMap;

    protected BaseBiMap() : this(null, null, null)
    {
    }

    protected BaseBiMap(IEnumerable<KeyValuePair<TKey, TValue>>? keyValuePairs)
        : this(null, null, keyValuePairs)
    {
    }

    protected BaseBiMap(IEqualityComparer<TKey>? keyComparer, IEqualityComparer<TValue>? valueComparer,
        IEnumerable<KeyValuePair<TKey, TValue>>? keyValuePairs)
    {
        _forwardMap = new Lazy<IDictionary<TKey, TValue>>(
            () => CreateKeyBasedDictionary(keyComparer), isThreadSafe: true);
        _backwardMap = new Lazy<IDictionary<TValue, TKey>>(
            () => CreateValueBasedDictionary(valueComparer), isThreadSafe: true);
        // When pairs are given, Add forces both Lazy values here, so the overrides run before any
        // derived constructor body; a duplicate key or value throws out of this constructor.
        if (keyValuePairs is null)
            return;
        
        foreach (var pair in keyValuePairs)
            Add(pair.Key, pair.Value);
    }

    protected abstract IDictionary<TKey, TValue> CreateKeyBasedDictionary(IEqualityComparer<TKey>? keyComparer);
    protected abstract IDictionary<TValue, TKey> CreateValueBasedDictionary(IEqualityComparer<TValue>? valueComparer);

    #region IDictionary<TKey,TValue>

    public int Count => _forwardMap.Value.Count;
    public bool IsReadOnly => false;
    public ICollection<TKey> Keys => _forwardMap.Value.Keys;
    /// <summary>
    /// Taken from the backward map's keys, which hold the same set as the forward map's values.
    /// </summary>
    public ICollection<TValue> Values => _backwardMap.Value.Keys;

    public void Add(TKey key, TValue value)
    {
        // If the backward Add throws on a duplicate value, the forward entry is taken out again
        // so the two maps stay in step.
        _forwardMap.Value.Add(key, value);
        try { _backwardMap.Value.Add(value, key); }
        catch { _forwardMap.Value.Remove(key); throw; }
    }

    public void Clear()
    {
        _forwardMap.Value.Clear();
        _backwardMap.Value.Clear();
    }

    public bool ContainsKey(TKey key) => _forwardMap.Value.ContainsKey(key);

    public bool ContainsValue(TValue value) => _backwardMap.Value.ContainsKey(value);

    public bool RemoveKey(TKey key)
    {
        var ret = _forwardMap.Value.ContainsKey(key);
        if (ret is false)
            return false;

        // The value is read before removal so its backward entry can still be found.
        var val = _forwardMap.Value[key];
        _forwardMap.Value.Remove(key);
        _backwardMap.Value.Remove(val);
        return true;
    }

    public bool RemoveValue(TValue value)
    {
        var ret = _backwardMap.Value.ContainsKey(value);
        if (ret is false)
            return false;

        var key = _backwardMap.Value[value];
        _forwardMap.Value.Remove(key);
        _backwardMap.Value.Remove(value);
        return true;
    }

    /// <summary>
    /// On a miss the out key is whatever the backward dictionary reports, normally the default of
    /// TKey.
    /// </summary>
    public bool TryGetKey(TValue value, out TKey key) => _backwardMap.Value.TryGetValue(value, out key!);

    public bool TryGetValue(TKey key, out TValue value) => _forwardMap.Value.TryGetValue(key, out value!);

    #endregion

    #region Explicit Members

    TValue IDictionary<TKey, TValue>.this[TKey key]
    {
        get => _forwardMap.Value[key];
        set
        {
            // Both old links are cut first: with {1→a, 2→b}, setting [1]=b removes a from the
            // backward map and key 2 from the forward map, leaving {1→b} on both sides.
            if (_forwardMap.Value.TryGetValue(key, out var oldValue))
                _backwardMap.Value.Remove(oldValue);
            if (_backwardMap.Value.TryGetValue(value, out var oldKey))
                _forwardMap.Value.Remove(oldKey);
            _forwardMap.Value[key] = value;
            _backwardMap.Value[value] = key;
        }
    }

    IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
    {
        return _forwardMap.Value.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _forwardMap.Value.GetEnumerator();
    }

    void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
    {
        Add(item.Key, item.Value);
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
    {
        // Matches key and value together through the forward dictionary's pair lookup.
        return _forwardMap.Value.Contains(item);
    }

    void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
    {
        _forwardMap.Value.CopyTo(array, arrayIndex);
    }

    bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
    {
        return RemoveKey(item.Key);
    }

    bool IDictionary<TKey, TValue>.Remove(TKey key) => RemoveKey(key);

    #endregion
}
