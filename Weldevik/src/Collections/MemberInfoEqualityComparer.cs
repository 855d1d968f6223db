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

    public bool Equals(T? x, T? y) => MemberHelper.Equals(x, y);
    public int GetHashCode(T obj) => MemberHelper.GetHashCode(obj);

    #endregion
    
    #region Explicit Implementation of IEqualityComparer

    bool IEqualityComparer.Equals(object? x, object? y) => Equals(x as T, y as T);
    int IEqualityComparer.GetHashCode(object obj) => MemberHelper.GetHashCode(obj as MemberInfo);

    #endregion
}
