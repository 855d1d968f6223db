using System.Runtime.CompilerServices;

namespace Weldevik.Runtime;

/// <summary>
/// Low-level runtime helpers shared by the library's parts.
/// </summary>
public static class RuntimeServices
{
    private static long _lastInt64;

    /// <summary>
    /// Creates an instance of <paramref name="type"/> without running any constructor.
    /// </summary>
    public static object GetUninitializedObject(Type type)
        => RuntimeHelpers.GetUninitializedObject(type);

    /// <summary>
    /// Creates a hash code from the content of <paramref name="bytes"/>.
    /// </summary>
    public static int CreateHashCode(byte[] bytes)
    {
        var hash = new HashCode();
        hash.AddBytes(bytes);
        return hash.ToHashCode();
    }

    /// <summary>
    /// Creates a hash code combining the hash codes of <paramref name="values"/>; null values count as zero.
    /// </summary>
    public static int CreateHashCode(params object?[] values)
    {
        var hash = new HashCode();
        foreach (var value in values)
        {
            hash.Add(value);
        }
        return hash.ToHashCode();
    }

    /// <summary>
    /// Returns a process-wide unique, increasing number; safe to call from several threads.
    /// </summary>
    public static long GetNextInt64()
        => Interlocked.Increment(ref _lastInt64);
}
