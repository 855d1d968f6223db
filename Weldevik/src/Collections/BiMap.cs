namespace Weldevik.Collections;

/// <summary>
/// Represents a dictionary that can be search using key and value, basically a move from value to key
/// when using inverted search, more details: [https://docs.guava-libraries.googlecode.com/git/javadoc/com/google/common/collect/BiMap.html].
/// </summary>
/// <typeparam name="TKey">The key type.</typeparam>
/// <typeparam name="TValue">The value type.</typeparam>
public class BiMap<TKey, TValue> : BaseBiMap<TKey, TValue>
{
    /// <summary>
    /// Initializes a new ordinary instance of <see cref="BiMap{TKey,TValue}"/>.
    /// </summary>
    /// <overloads>Initializes a new instance of the <see cref="BiMap{TKey, TValue}"/>.</overloads>
    public BiMap()
    {
    }

    /// <summary>
    /// Initializes a new ordinary instance of <see cref="BiMap{TKey,TValue}"/> with specified
    /// pairs.</summary>
    // ReSharper disable IdentifierTypo
    public BiMap(IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairs) : base(keyValuePairs)
        // ReSharper restore IdentifierTypo
    {
    }
    
    /// <summary>
    /// Separate comparers apply to keys in the forward map and to values in the backward map.
    /// </summary>
    public BiMap(IEqualityComparer<TKey> keyComparer, IEqualityComparer<TValue> valueComparer,
        IEnumerable<KeyValuePair<TKey, TValue>>? keyValuePairs = null)
        : base(keyComparer, valueComparer, keyValuePairs)
    {
    }

    #region Override Members

    /// <summary>
    /// A null comparer leaves the dictionary's default equality comparer in use.
    /// </summary>
    protected override IDictionary<TKey, TValue> CreateKeyBasedDictionary(IEqualityComparer<TKey>? keyComparer) =>
        keyComparer is null
            ? new Dictionary<TKey, TValue>()
            : new Dictionary<TKey, TValue>(keyComparer);

    protected override IDictionary<TValue, TKey> CreateValueBasedDictionary(IEqualityComparer<TValue>? valueComparer) =>
        valueComparer is null
            ? new Dictionary<TValue, TKey>()
            : new Dictionary<TValue, TKey>(valueComparer);

    #endregion
}
