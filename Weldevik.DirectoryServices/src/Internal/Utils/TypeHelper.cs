/*
 * Classifies CLR types. It finds the IEnumerable<T> a type implements and that type's element
 * type, and tells whether a type is a collection, nullable, integer, floating-point, decimal, enum
 * or any number. The numeric and enum checks unwrap Nullable<T> first, so int? counts as an
 * integer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal static class TypeHelper
{
    /// <summary>
    /// Covers the built-in signed and unsigned integer types up to 128 bits; char and bool are not
    /// included.
    /// </summary>
    private static readonly System.Type[] _integerNumberTypes =
    [
        typeof(byte),
        typeof(sbyte),
        typeof(short),
        typeof(ushort),
        typeof(int),
        typeof(uint),
        typeof(long),
        typeof(ulong),
        typeof(System.Int128),
        typeof(System.UInt128),
    ];

    private static readonly System.Type[] _floatingPointNumberTypes =
    [
        typeof(float),
        typeof(double),
    ];

    /// <summary>
    /// Searches in this order: arrays by element type, then the type's own generic arguments, then
    /// each implemented interface recursively, then base types up to but excluding object. String
    /// is excluded, so it is not treated as a sequence of char. Example: List&lt;int&gt; tries its
    /// argument int and returns IEnumerable&lt;int&gt;, and int[] returns IEnumerable&lt;int&gt;
    /// directly.
    /// </summary>
    internal static System.Type GetGenericIEnumerable(this System.Type sequenceType)
    {
        if (sequenceType != null && sequenceType != typeof(string))
        {
            if (sequenceType.IsArray)
            {
                return typeof(IEnumerable<>).MakeGenericType(sequenceType.GetElementType());
            }

            if (sequenceType.IsGenericType)
            {
                foreach (var type in sequenceType.GetGenericArguments())
                {
                    var ienumerableType = typeof(IEnumerable<>).MakeGenericType(type);
                    if (ienumerableType.IsAssignableFrom(sequenceType))
                    {
                        return ienumerableType;
                    }
                }
            }

            var interfaces = sequenceType.GetInterfaces();
            if (interfaces != null && interfaces.Length > 0)
            {
                foreach (var type in interfaces)
                {
                    var iEnumerableType = GetGenericIEnumerable(type);
                    if (iEnumerableType != null)
                    {
                        return iEnumerableType;
                    }
                }
            }

            if (sequenceType.BaseType != null && sequenceType.BaseType != typeof(object))
            {
                return GetGenericIEnumerable(sequenceType.BaseType);
            }
        }

        return null;
    }

    /// <summary>
    /// Falls back to the type itself when no IEnumerable&lt;T&gt; is found: int stays int and
    /// string stays string, while int[] gives int.
    /// </summary>
    internal static System.Type GetElementType(System.Type sequenceType)
    {
        var iEnumerableType = GetGenericIEnumerable(sequenceType);
        if (iEnumerableType != null)
        {
            return iEnumerableType.GetGenericArguments()[0];
        }
        return sequenceType;
    }

    internal static bool IsCollection(this System.Type type)
    {
        if (type == null)
        {
            return false;
        }

        return IsNonGenericCollection(type) || IsGenericCollection(type);
    }

    /// <summary>
    /// Only generic types with exactly one type argument T that are assignable to
    /// ICollection&lt;T&gt; pass, so Dictionary&lt;string, int&gt; fails here yet passes
    /// IsNonGenericCollection.
    /// </summary>
    internal static bool IsGenericCollection(this System.Type type)
    {
        if (type.IsGenericType)
        {
            var args = type.GetGenericArguments();
            if (args.Length == 1)
            {
                System.Type collectionType = typeof(ICollection<>).MakeGenericType(args[0]);
                return collectionType.IsAssignableFrom(type);
            }
        }
        return false;
    }

    internal static bool IsNonGenericCollection(System.Type type)
    {
        return typeof(ICollection).IsAssignableFrom(type);
    }

    /// <summary>
    /// True for Nullable&lt;T&gt; types such as int?; false for null or any other type.
    /// </summary>
    internal static bool IsNullableType(this System.Type type)
    {
        return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Nullable<>);
    }

    internal static bool IsIntegerNumber(System.Type type)
    {
        if (type == null)
        {
            return false;
        }

        if (IsNullableType(type))
        {
            type = System.Nullable.GetUnderlyingType(type);
        }

        return _integerNumberTypes.Any(item => type == item);
    }

    internal static bool IsFloatingPointNumber(System.Type type)
    {
        if (type == null)
        {
            return false;
        }

        if (IsNullableType(type))
        {
            type = System.Nullable.GetUnderlyingType(type);
        }

        return _floatingPointNumberTypes.Any(item => type == item);
    }

    internal static bool IsDecimalNumber(System.Type type)
    {
        if (type == null)
        {
            return false;
        }

        if (IsNullableType(type))
        {
            type = System.Nullable.GetUnderlyingType(type);
        }

        return type == typeof(decimal);
    }

    /// <summary>
    /// Nullable enums count too, so DayOfWeek? is an enum here.
    /// </summary>
    internal static bool IsEnum(System.Type type)
    {
        if (type == null)
        {
            return false;
        }

        if (IsNullableType(type))
        {
            type = System.Nullable.GetUnderlyingType(type);
        }
        return type != null && type.IsEnum;
    }

    /// <summary>
    /// Passes when any of the integer, floating-point or decimal checks passes, and each of those
    /// checks unwraps nullables.
    /// </summary>
    internal static bool IsNumber(this System.Type type)
    {
        return IsIntegerNumber(type) || IsFloatingPointNumber(type) || IsDecimalNumber(type);
    }

    /// <summary>
    /// Integral here means an integer number or an enum, including their nullable forms; char and
    /// bool are excluded.
    /// </summary>
    internal static bool IsIntegral(this System.Type type)
    {
        return IsIntegerNumber(type) || IsEnum(type);
    }
}
