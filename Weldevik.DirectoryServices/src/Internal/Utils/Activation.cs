/*
 * Thin wrappers over Activator.CreateInstance; the parameterless forms also reach non-public
 * constructors, while the argument form uses only public ones.
 */
using System;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal static class Activation
{
    public static object CreateInstance(Type type)
    {
        return Activator.CreateInstance(type, nonPublic: true);
    }

    public static object CreateInstance(Type type, params object[] args)
    {
        return Activator.CreateInstance(type, args);
    }

    public static T CreateInstance<T>()
    {
        return (T) CreateInstance(typeof(T));
    }
}
