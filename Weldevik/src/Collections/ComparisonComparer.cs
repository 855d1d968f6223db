using Weldevik.Diagnostics;
using System.Runtime.CompilerServices;
using IEqualityComparer = System.Collections.IEqualityComparer;

namespace Weldevik.Collections;

/// <summary>
/// Provides an implementation of <see cref="IComparer{T}"/> and <see cref="IEqualityComparer{T}"/>
/// interfaces that accepts an object of type <see cref="Comparison{T}"/> that simply takes two parameters and
/// returns an integer indicating whether these two values are equal, or the first is smaller than or equal to or
/// greater than the second.
/// </summary>
/// <typeparam name="T">The type of object to compare.</typeparam>
public class ComparisonComparer<T> : IComparer<T>, IEqualityComparer<T>
{
    #region Fields

    private readonly Comparison<T> _comparison;
    
    #endregion

    #region .ctors

    /// <summary>
    /// Initializes a new instance of <see cref="ComparisonComparer{T}"/> using the specified comparison.
    /// </summary>
    /// <param name="comparison">The <see cref="Comparison{T}"/> object representing the comparison.</param>
    public ComparisonComparer(Comparison<T> comparison)
    {
        Checks.CheckArgNotNull(comparison, nameof(comparison));
        _comparison = comparison;
    }

    #endregion

    #region Implementation of IComparer<T>

    /// <summary>
    /// Null sorts before any non-null value and two nulls compare equal, so the delegate never
    /// receives null.
    /// </summary>
    public int Compare(T? value1, T? value2)
    {
        if (value1 is null)
        {
            return value2 != null ? -1 : 0;
        }

        if (value2 is null)
        {
            return 1;
        }

        return _comparison(value1, value2);
    }

    #endregion

    #region Implementation of IEqualityComparer<T>

    public bool Equals(T? value1, T? value2)
    {
        if (value1 is null)
        {
            return value2 is null;
        }
        
        if (value2 is null)
        {
            return false;
        }
        
        return _comparison(value1, value2) == 0;
    }

    /// <summary>
    /// Returns a hash code for the specified object.
    /// </summary>
    /// <param name="obj">The <see cref="System.Object"/> for which a hash code is to be returned.</param>
    /// <returns>A hash code for the specified object.</returns>
    public int GetHashCode(T obj)
    {
        // The comparison gives no hash, so a constant is the only value consistent with Equals
        // for every pair of objects that compare equal.
        return 0;
    }

    #endregion

    public override bool Equals(object? obj)
    {
        var other = obj as ComparisonComparer<T>;
        // Two comparers are equal only when their delegates are equal, meaning the same method and
        // target.
        return other != null && _comparison.Equals(other._comparison);
    }
    
    public override int GetHashCode() => _comparison.GetHashCode();

    public override string ToString() => $"{nameof(ComparisonComparer<T>)}<{typeof(T).Name}>";
}
