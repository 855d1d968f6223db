using Weldevik.Internal;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Weldevik.Collections;

/// <summary>
/// Represents an implementation of <see cref="IEqualityComparer{T}"/> interface to compare all kinds of
/// <see cref="MemberInfo"/> instances.
/// </summary>
public class MemberInfoEqualityComparer<T> : IEqualityComparer<T>

// ReSharper disable once RedundantExtendsListEntry
    , IEqualityComparer 
    where T : MemberInfo
{
    #region Implementation of IEqualityComparer<in MemberInfo>

    /// <summary>
    /// Equality comes from MemberHelper, while hashing is by reference, so equal but distinct
    /// member objects get different hash codes.
    /// </summary>
    public bool Equals(T? x, T? y) => MemberHelper.Equals(x, y);
    public int GetHashCode(T obj) => RuntimeHelpers.GetHashCode(obj);

    #endregion
    
    #region Explicit Implementation of IEqualityComparer

    bool IEqualityComparer.Equals(object? x, object? y) => Equals(x as T, y as T);
    int IEqualityComparer.GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);

    #endregion
}
