/*
 * Tells whether a type is one of a fixed set of built-in integer types, after unwrapping it with
 * GetNonNullableBaseType.
 */
namespace Weldevik.DirectoryServices.Internal;

using System.Numerics;

internal static class TypeExtensions
{
    private static readonly Type[] _integerTypes =
    [
        typeof(byte),
        typeof(sbyte),
        typeof(short),
        typeof(ushort),
        typeof(int),
        typeof(uint),
        typeof(long),
        typeof(ulong),
        typeof(BigInteger),
        typeof(Int128),
        typeof(UInt128),
    ];

    public static bool IsInteger(this Type type)
    {
        if (type == null) return false;
        type = type.GetNonNullableBaseType();
        // Matches exact types only, so char, decimal, nint and nuint give false.
        return _integerTypes.Any(x => type == x);
    }
}
