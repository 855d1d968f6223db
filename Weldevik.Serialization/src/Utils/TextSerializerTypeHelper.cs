/*
 * Converts Type objects to compact names and back, caching both directions. A fixed table filled
 * once in the static constructor maps C# keyword types, common framework types and each
 * DataExpression type in this assembly to short names. Other types are built recursively: arrays,
 * pointers, by-ref types and Nullable<T> take suffixes after their element's name, and constructed
 * generics become the definition's full name followed by their argument names in square brackets.
 * StringToType reverses this grammar, walking the name character by character and resolving plain
 * names through FindType.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Dynamic;
using System.Numerics;
using System.Reflection;
using System.Text;
using Weldevik.Collections;
using Weldevik.Serialization.Expressions;

namespace Weldevik.Serialization.Utils;

internal static class TextSerializerTypeHelper
{
    /// <summary>
    /// Searched by type through TryGetValue and by name through TryGetKey; it is only written in
    /// the static constructor, so later lookups read a fixed table.
    /// </summary>
    private static readonly BiMap<Type, string> _defaultTypeMap = new BiMap<Type, string>();
    /// <summary>
    /// Caches for names and types built outside the fixed table; ConcurrentDictionary.GetOrAdd may
    /// run the factory more than once under contention, but each key keeps one stored result.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, string> _typeToStringMap = new ConcurrentDictionary<Type, string>();
    private static readonly ConcurrentDictionary<string, Type> _stringToTypeMap = new ConcurrentDictionary<string, Type>();

    static TextSerializerTypeHelper()
    {
        // Core types
        _defaultTypeMap.Add(typeof(void), "void");
        _defaultTypeMap.Add(typeof(object), "object");
        _defaultTypeMap.Add(typeof(byte), "byte");
        _defaultTypeMap.Add(typeof(sbyte), "sbyte");
        _defaultTypeMap.Add(typeof(short), "short");
        _defaultTypeMap.Add(typeof(ushort), "ushort");
        _defaultTypeMap.Add(typeof(int), "int");
        _defaultTypeMap.Add(typeof(uint), "uint");
        _defaultTypeMap.Add(typeof(long), "long");
        _defaultTypeMap.Add(typeof(ulong), "ulong");
        _defaultTypeMap.Add(typeof(float), "float");
        _defaultTypeMap.Add(typeof(double), "double");
        _defaultTypeMap.Add(typeof(decimal), "decimal");
        _defaultTypeMap.Add(typeof(string), "string");
        _defaultTypeMap.Add(typeof(char), "char");
        _defaultTypeMap.Add(typeof(bool), "bool");
        // nint and nuint are IntPtr and UIntPtr, so those types are written with these keywords.
        _defaultTypeMap.Add(typeof(nint), "nint");
        _defaultTypeMap.Add(typeof(nuint), "nuint");

        // System types
        _defaultTypeMap.Add(typeof(Assembly), nameof(Assembly));
        _defaultTypeMap.Add(typeof(BigInteger), nameof(BigInteger));
        _defaultTypeMap.Add(typeof(Complex), nameof(Complex));
        _defaultTypeMap.Add(typeof(DateTime), nameof(DateTime));
        _defaultTypeMap.Add(typeof(DateTimeOffset), nameof(DateTimeOffset));
        _defaultTypeMap.Add(typeof(DBNull), nameof(DBNull));
        _defaultTypeMap.Add(typeof(Type), nameof(Type));
        _defaultTypeMap.Add(typeof(ExpandoObject), nameof(ExpandoObject));
        _defaultTypeMap.Add(typeof(Guid), nameof(Guid));
        _defaultTypeMap.Add(typeof(Half), nameof(Half));
        _defaultTypeMap.Add(typeof(Int128), nameof(Int128));
        _defaultTypeMap.Add(typeof(TimeSpan), nameof(TimeSpan));
        _defaultTypeMap.Add(typeof(DateOnly), nameof(DateOnly));
        _defaultTypeMap.Add(typeof(TimeOnly), nameof(TimeOnly));
        _defaultTypeMap.Add(typeof(TimeZoneInfo), nameof(TimeZoneInfo));
        _defaultTypeMap.Add(typeof(UInt128), nameof(UInt128));
        _defaultTypeMap.Add(typeof(Uri), nameof(Uri));
        _defaultTypeMap.Add(typeof(Version), nameof(Version));
        _defaultTypeMap.Add(typeof(System.Net.IPAddress), nameof(System.Net.IPAddress));
        _defaultTypeMap.Add(typeof(System.Net.NetworkInformation.PhysicalAddress), nameof(System.Net.NetworkInformation.PhysicalAddress));
        _defaultTypeMap.Add(typeof(StringBuilder), nameof(StringBuilder));
        _defaultTypeMap.Add(typeof(Rune), nameof(Rune));

        // Weldevik.Serialization types
        foreach (var type in typeof(TextSerializerTypeHelper).Assembly.GetTypes())
        {
            // Each type in this assembly that is assignable to DataExpression is stored under its
            // short Name without namespace, so these names resolve through the fixed table rather
            // than FindType.
            if (typeof(DataExpression).IsAssignableFrom(type))
            {
                _defaultTypeMap.Add(type, type.Name);
            }
        }
    }

    /// <summary>
    /// Fixed-table names come first; any other type is formatted once by TypeToStringCore and then
    /// served from the cache.
    /// </summary>
    public static string TypeToString(Type type)
    {
        if (_defaultTypeMap.TryGetValue(type, out var name))
        {
            return name;
        }

        return _typeToStringMap.GetOrAdd(type, TypeToStringCore);
    }

    /// <summary>
    /// Fixed-table names come first; other names are parsed once by StringToTypeCore and cached. A
    /// name that cannot be resolved makes FindType throw, and nothing is cached for it.
    /// </summary>
    public static Type StringToType(string typeName)
    {
        if (_defaultTypeMap.TryGetKey(typeName, out var type))
        {
            return type;
        }

        return _stringToTypeMap.GetOrAdd(typeName, StringToTypeCore);
    }

    private static string TypeToStringCore(Type type)
    {
        var sb = new StringBuilder();

        // Array type
        if (type.IsArray)
        {
            var elementType = type.GetElementType()!;
            var arrayRank = type.GetArrayRank();
            sb.Append(TypeToString(elementType));
            sb.Append('[');

            // A rank-1 array that is not the zero-based vector, as made by MakeArrayType(1), is
            // written with "[*]" so it parses back to the same type; int[] itself gives "int[]".
            if (IsOneDimensionalArrayNoVector(type))
            {
                sb.Append('*');
            }
            else
            {
                // Rank r adds r-1 commas, so int[,,] becomes "int[,,]".
                for (int i = 1; i < arrayRank; i++)
                {
                    sb.Append(',');
                }
            }

            sb.Append(']');
            return sb.ToString();
        }

        // Pointer type
        if (type.IsPointer)
        {
            var pointerType = type.GetElementType()!;
            sb.Append(TypeToString(pointerType));
            sb.Append('*');
            return sb.ToString();
        }

        // By-reference type
        if (type.IsByRef)
        {
            var byRefType = type.GetElementType()!;
            sb.Append(TypeToString(byRefType));
            sb.Append('&');
            return sb.ToString();
        }

        // Nullable<T> is written as its argument's name plus '?', so Nullable<int> gives "int?".
        if (type.IsGenericType && !type.IsGenericTypeDefinition && type.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            sb.Append(TypeToString(type.GenericTypeArguments[0]));
            sb.Append('?');
            return sb.ToString();
        }

        // Cut off alternate full-name for type args
        var fullName = type.FullName!;
        // The FullName of a constructed generic appends assembly-qualified arguments in double
        // brackets; cutting at "[[" keeps only the definition name, such as
        // System.Collections.Generic.List`1.
        var index = fullName.IndexOf("[[", StringComparison.Ordinal);
        if (index > 0)
        {
            fullName = fullName.Substring(0, index);
        }

        sb.Append(fullName);

        // Generic type
        if (type.IsGenericType && !type.IsGenericTypeDefinition)
        {
            sb.Append('[');
            var text = type.GenericTypeArguments.Select(TypeToString).Combine(",");
            sb.Append(text);
            sb.Append(']');
        }

        return sb.ToString();
    }

    /// <summary>
    /// Name characters collect in sb until a suffix or bracket appears; EnsureType then resolves
    /// them once through FindType, and each later suffix wraps the current result. For "int?[]", sb
    /// holds "int", '?' resolves int and makes Nullable&lt;int&gt;, and "[]" then makes
    /// Nullable&lt;int&gt;[].
    /// </summary>
    private static Type StringToTypeCore(string typeName)
    {
        Type? result = null;
        var sb = new StringBuilder();

        void EnsureType()
        {
            // Does nothing once result is set, so after the first resolved name the remaining
            // characters only apply suffixes.
            if (result == null && sb.Length > 0)
            {
                result = FindType(sb.ToString());
                sb.Clear();
            }
        }

        for (int i = 0; i < typeName.Length; i++)
        {
            var c = typeName[i];
            var next = i < typeName.Length - 1 ? typeName[i + 1] : '\0';

            if (c == '*')
            {
                EnsureType();
                result = result!.MakePointerType();
            }
            else if (c == '&')
            {
                EnsureType();
                result = result!.MakeByRefType();
            }
            else if (c == '?')
            {
                EnsureType();
                result = typeof(Nullable<>).MakeGenericType(result!);
            }
            else if (c == '[' && next == ']')
            {
                EnsureType();
                result = result!.MakeArrayType();
                // "[]" is the zero-based vector array; skipping ']' keeps it from being read as a
                // name character.
                i++; // skip next character
            }
            else if (c == '[' && next != ']')
            {
                // The bracket contents decide the case: "*" is a rank-1 non-vector array, only
                // commas give a multi-dimensional array, and anything else is a list of generic
                // arguments.
                var closingIndex = GetIndexOfClosingBracket(typeName, i);
                if (closingIndex > (i + 1))
                {
                    var arrayText = typeName.Substring(i + 1, closingIndex - i - 1);
                    if (arrayText == "*")
                    {
                        EnsureType();
                        result = result!.MakeArrayType(1);
                        // i lands on ']', and the loop's increment then steps past it.
                        i += 2; // skip brackets
                    }
                    else if (arrayText.All(x => x == ','))
                    {
                        EnsureType();
                        var arrayRank = arrayText.Length + 1;
                        result = result!.MakeArrayType(arrayRank);
                        // For "[,]" the rank is 2, so i moves two places onto the ']'.
                        i += arrayRank; // skip commas
                    }
                    else
                    {
                        EnsureType();
                        var genericArguments = GetGenericTypeArguments(arrayText);
                        result = result!.MakeGenericType(genericArguments);
                        // Jumping to the matching ']' keeps the nested argument text from being
                        // read again as name characters.
                        i = closingIndex;
                    }
                }
            }
            else
            {
                sb.Append(c);
            }
        }

        EnsureType();
        return result!;
    }

    /// <summary>
    /// Counts '[' and ']' from startIndex, which is at a '[' when called, and returns the index
    /// where the count falls back to zero, or -1 if the brackets never balance.
    /// </summary>
    private static int GetIndexOfClosingBracket(string text, int startIndex)
    {
        var count = 0;
        for (var i = startIndex; i < text.Length; i++)
        {
            var c = text[i];

            if (c == '[')
            {
                count++;
            }
            else if (c == ']')
            {
                count--;
                if (count == 0)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    private static bool IsOneDimensionalArrayNoVector(Type type)
    {
        // MakeArrayType() returns the zero-based vector type, so a rank-1 array that differs from
        // it is the non-vector form written as "[*]".
        return type.GetArrayRank() == 1 && type != type.GetElementType()!.MakeArrayType();
    }

    /// <summary>
    /// Splits at commas outside nested brackets and resolves each piece with StringToType;
    /// "string,System.Collections.Generic.List`1[int]" yields string and List&lt;int&gt;, and
    /// commas inside "[,]" stay with their argument.
    /// </summary>
    private static Type[] GetGenericTypeArguments(string text)
    {
        var result = new List<Type>();
        var brackets = 0;
        var lastIndex = 0;

        for (var i = 0; i < text.Length; i++)
        {
            var c = text[i];

            if (c == '[')
            {
                brackets++;
            }
            else if (c == ']')
            {
                brackets--;
            }
            else if (c == ',' && brackets == 0)
            {
                var itemText = text.Substring(lastIndex, i - lastIndex);
                result.Add(StringToType(itemText));
                lastIndex = i + 1;
            }
        }

        // Last argument
        if (lastIndex < text.Length)
        {
            var itemText = text.Substring(lastIndex);
            result.Add(StringToType(itemText));
        }

        return result.ToArray();
    }

    /// <summary>
    /// Resolution order is the fixed table, then Type.GetType, which for a name without an assembly
    /// looks in the calling assembly and the core library, then a scan of every loaded assembly
    /// comparing FullName exactly. If GetTypes fails partway, the types that did load are still
    /// searched, skipping null entries. An unknown name throws InvalidOperationException.
    /// </summary>
    [DebuggerStepThrough]
    private static Type FindType(string typeName)
    {
        if (_defaultTypeMap.TryGetKey(typeName, out var type))
        {
            return type;
        }

        type = Type.GetType(typeName, false);
        if (type != null)
        {
            return type;
        }

        // Check all the loaded assemblies
        var assemblies = AppDomain.CurrentDomain.GetAssemblies();

        foreach (var assembly in assemblies)
        {
            Type?[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types;
            }

            foreach (var t in types)
            {
                if (t != null && typeName == t.FullName)
                {
                    return t;
                }
            }
        }

        throw new InvalidOperationException($"Cannot find type {typeName}");
    }
}
