/*
 * Finds which IEnumerable<T> a type implements, and from it the element type of a sequence. It
 * also searches a type's base chain and interfaces for a constructed form of a generic definition.
 * GetElementType relies on GetGenericIEnumerable, which checks arrays first, then the type's own
 * generic arguments, then its interfaces, then its base types.
 */
using System.Collections;

namespace Weldevik.Internal;

internal static class LinqTypeUtils
{
    #region Methods

    public static Type GetElementType(Type sequenceType)
    {
        var ienum = GetGenericIEnumerable(sequenceType);

        if (ienum != null)
        {
            return ienum.GetGenericArguments()[0];
        }

        // A type with no IEnumerable<T>, string among them, is returned as it is, so
        // typeof(string) maps to itself and not to char.
        return sequenceType;
    }

    // Returns the first type in the hierarchy of the given type (including its interfaces when
    // the definition is an interface) that is constructed from the given generic type definition.
    internal static Type? FindGenericType(Type definition, Type? type)
    {
        bool? interfacesCheck = null;

        while (type != null && type != typeof(object))
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == definition)
            {
                return type;
            }

            // Whether to search interfaces is decided once, on the first pass, and reused while
            // walking base types. Interface types have no BaseType, so for them the loop ends
            // after one pass.
            interfacesCheck ??= definition.IsInterface;

            if (interfacesCheck == true)
            {
                foreach (var intfType in type.GetInterfaces())
                {
                    var found = FindGenericType(definition, intfType);

                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            type = type.BaseType;
        }

        return null;
    }

    public static Type? GetGenericIEnumerable(Type? sequenceType)
    {
        if (sequenceType == null)
        {
            return null;
        }

        // string is not treated as a sequence of char.
        if (sequenceType == typeof(string))
        {
            return null;
        }

        if (sequenceType.IsArray)
        {
            return typeof(IEnumerable<>).MakeGenericType(sequenceType.GetElementType()!);
        }

        if (sequenceType.IsGenericType)
        {
            // For List<int> the argument int gives IEnumerable<int>, which the type implements, so
            // the search ends here. For Dictionary<K, V> neither K nor V fits, so its interfaces
            // are searched next.
            foreach (var arg in sequenceType.GetGenericArguments())
            {
                var enumerable = typeof(IEnumerable<>).MakeGenericType(arg);

                if (enumerable.IsAssignableFrom(sequenceType))
                {
                    return enumerable;
                }
            }
        }

        var interfaces = sequenceType.GetInterfaces();

        if (interfaces.Length != 0)
        {
            foreach (var intfType in interfaces)
            {
                var enumerable = GetGenericIEnumerable(intfType);

                if (enumerable != null)
                {
                    return enumerable;
                }
            }
        }

        if (sequenceType.BaseType != null && sequenceType.BaseType != typeof(object))
        {
            return GetGenericIEnumerable(sequenceType.BaseType);
        }

        return null;
    }

    #endregion
}
