using System.Collections.Concurrent;
using System.Reflection;

#pragma warning disable IDE0130 // Namespace does not match folder structure
namespace Weldevik;
#pragma warning restore IDE0130 // Namespace does not match folder structure

public static class Activation
{
    public static object? CreateInstance(Type type)
    {
        // Caches the declared parameterless instance constructor per type, including non-public ones;
        // types without one cache null so later calls skip the lookup and use the fallback.
        var constructor = _constructors.GetOrAdd(type, static t
            => t.GetTypeInfo().DeclaredConstructors.FirstOrDefault(static x => !x.IsStatic && x.GetParameters().Length == 0));
        return constructor is not null
            ? constructor.Invoke(null)
            : Activator.CreateInstance(type, true);
    }

    /// <summary>
    /// Unlike the parameterless overload, this uses no cache and only public constructors.
    /// </summary>
    public static object? CreateInstance(Type type, params object?[] args)
        => Activator.CreateInstance(type, args);

    public static T? CreateInstance<T>()
        => (T?)CreateInstance(typeof(T));

    private static readonly ConcurrentDictionary<Type, ConstructorInfo?> _constructors = new();
}
