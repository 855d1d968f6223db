/*
 * Abstracts a reflected member for reading and assigning its value on instances.
 */
using System;
using System.Reflection;
using Weldevik.ObjectModel;

namespace Weldevik.Metadata;

public interface IMetaMember
{
    MemberInfo MemberInfo { get; }
    string MemberName { get; }
    Type MemberType { get; }
    bool CanRead { get; }
    bool CanWrite { get; }
    object GetValue(object instance);
    /// <summary>
    /// Takes the instance by ref, so an implementation can replace the caller's reference.
    /// </summary>
    void SetValue(ref object instance, object value);
}
