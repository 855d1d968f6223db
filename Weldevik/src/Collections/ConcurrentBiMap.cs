using System.Collections.Concurrent;

namespace Weldevik.Collections;

/// <summary>
/// Represents a dictionary that can be search using key and value, basically a move from value to key
/// when using inverted search, more details: [https://docs.guava-libraries.googlecode.com/git/javadoc/com/google/common/collect/BiMap.html].
/// </summary>
/// <typeparam name="TKey">The key type.</typeparam>
/// <typeparam name="TValue">The value type.</typeparam>
public class ConcurrentBiMap<TKey, TValue> : BaseBiMap<TKey, TValue>
{
    /// <summary>
    /// Initializes a new ordinary instance of <see cref="ConcurrentBiMap{TKey,TValue}"/>.
    /// </summary>
    /// <overloads>Initializes a new instance of the <see cref="ConcurrentBiMap{TKey, TValue}"/>.</overloads>
    public ConcurrentBiMap() { }

    /// <summary>
    /// Initializes a new ordinary instance of <see cref="ConcurrentBiMap{TKey,TValue}"/> with specified
    /// pairs.</summary>
    // ReSharper disable IdentifierTypo
    public ConcurrentBiMap(IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairs) :base(keyValuePairs) { }
    // ReSharper restore IdentifierTypo

    public ConcurrentBiMap(IEqualityComparer<TKey> keyComparer, IEqualityComparer<TValue> valueComparer,
        IEnumerable<KeyValuePair<TKey, TValue>>? keyValuePairs = null)
        : base(keyComparer, valueComparer, keyValuePairs) { }

    #region Override Members

    /// <summary>
    /// Each inner map is thread-safe by itself, but Add and the other two-step updates touch both
    /// maps separately, so another thread can see one side updated before the other.
    /// </summary>
    protected override IDictionary<TKey, TValue> CreateKeyBasedDictionary(IEqualityComparer<TKey>? keyComparer) =>
        keyComparer is null ?
            new ConcurrentDictionary<TKey, TValue>() :
            new ConcurrentDictionary<TKey, TValue>(keyComparer);

    protected override IDictionary<TValue, TKey> CreateValueBasedDictionary(IEqualityComparer<TValue>? valueComparer) =>
        valueComparer is null ?
            new ConcurrentDictionary<TValue, TKey>() :
            new ConcurrentDictionary<TValue, TKey>(valueComparer);
    #endregion
}
