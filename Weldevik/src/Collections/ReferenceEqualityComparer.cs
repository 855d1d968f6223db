using IEqualityComparer = System.Collections.IEqualityComparer;

namespace Weldevik.Collections;
using System.Runtime.CompilerServices;

/// <summary>
/// Provides an equality comparer implementation that compares all objects with the
/// same reference rather than values, this is useful for conditional weak table.
/// </summary>
/// <typeparam name="T">The type of objects to be compared.</typeparam>
public class ReferenceEqualityComparer<T> : IEqualityComparer<T>
    , IEqualityComparer
{
    #region Implementation of IEqualityComparer<in T>

    public bool Equals(T? x, T? y) => ReferenceEquals(x, y);
    public int GetHashCode(T obj) => RuntimeHelpers.GetHashCode(obj);

    #endregion

    #region Explicit Implementation of IEqualityComparer
    
    /// <summary>
    /// On object parameters == compares references, matching the generic Equals.
    /// </summary>
    bool IEqualityComparer.Equals(object? x, object? y) => x == y;
    int IEqualityComparer.GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);

    #endregion
}
