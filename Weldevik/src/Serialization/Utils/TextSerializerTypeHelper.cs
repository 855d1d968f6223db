/*
 * Converts between Type objects and compact text names, in both directions, for serializers that
 * store type names as text. A fixed two-way alias table, filled once in the static constructor, is
 * checked first each way; other types are named by TypeToStringCore and parsed by
 * StringToTypeCore, and results are cached in concurrent dictionaries. Names are built
 * recursively: element, pointee and generic-argument types go through TypeToString again, so
 * aliases show up inside larger names such as "int[]" or
 * "System.Collections.Generic.List`1[string]". Parsing reads a base name and then applies the
 * suffixes from left to right.
 */
using System.Collections.Concurrent;
using System.Dynamic;
using System.Net;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Reflection;
using System.Text;
using Weldevik.Collections;

namespace Weldevik.Serialization.Utils;

internal static class TextSerializerTypeHelper
{
    #region Fields

    /// <summary>
    /// Two-way alias table that is looked up by type and by name; it is filled only in the static
    /// constructor and only read afterwards.
    /// </summary>
    private static readonly BiMap<Type, string> _defaultTypeMap;
    /// <summary>
    /// Cache of names built by TypeToStringCore, for types that are not in the alias table.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, string> _typeToStringMap;
    /// <summary>
    /// Cache of parsed names; it holds only names that resolved to a type.
    /// </summary>
    private static readonly ConcurrentDictionary<string, Type> _stringToTypeMap;

    #endregion

    #region Initialization

    static TextSerializerTypeHelper()
    {
        _defaultTypeMap = new BiMap<Type, string>();
        _typeToStringMap = new ConcurrentDictionary<Type, string>();
        _stringToTypeMap = new ConcurrentDictionary<string, Type>();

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
        _defaultTypeMap.Add(typeof(Assembly), "Assembly");
        _defaultTypeMap.Add(typeof(BigInteger), "BigInteger");
        _defaultTypeMap.Add(typeof(Complex), "Complex");
        _defaultTypeMap.Add(typeof(DateTime), "DateTime");
        _defaultTypeMap.Add(typeof(DateTimeOffset), "DateTimeOffset");
        _defaultTypeMap.Add(typeof(DBNull), "DBNull");
        _defaultTypeMap.Add(typeof(ExpandoObject), "ExpandoObject");
        _defaultTypeMap.Add(typeof(Guid), "Guid");
        _defaultTypeMap.Add(typeof(IntPtr), "IntPtr");
        _defaultTypeMap.Add(typeof(IPAddress), "IPAddress");
        _defaultTypeMap.Add(typeof(PhysicalAddress), "PhysicalAddress");
        _defaultTypeMap.Add(typeof(StringBuilder), "StringBuilder");
        _defaultTypeMap.Add(typeof(TimeSpan), "TimeSpan");
        _defaultTypeMap.Add(typeof(TimeZoneInfo), "TimeZoneInfo");
        _defaultTypeMap.Add(typeof(Type), "Type");
        _defaultTypeMap.Add(typeof(UIntPtr), "UIntPtr");
        _defaultTypeMap.Add(typeof(Uri), "Uri");
        _defaultTypeMap.Add(typeof(Version), "Version");
        _defaultTypeMap.Add(typeof(Rune), "Rune");
        _defaultTypeMap.Add(typeof(Half), "Half");
        _defaultTypeMap.Add(typeof(DateOnly), "DateOnly");
        _defaultTypeMap.Add(typeof(TimeOnly), "TimeOnly");
        _defaultTypeMap.Add(typeof(Int128), "Int128");
        _defaultTypeMap.Add(typeof(UInt128), "UInt128");

        // Add DataExpressions

        var assembly = typeof(TextSerializerTypeHelper).Assembly;
        var types = assembly.GetTypes();

        foreach (var type in types)
        {
            // IsAssignableFrom is true for the type itself, so DataExpression is added along with
            // every type derived from it in this assembly, each keyed by its simple Name without
            // the namespace.
            if (typeof(Weldevik.Serialization.Expressions.DataExpression).IsAssignableFrom(type))
            {
                _defaultTypeMap.Add(type, type.Name);
            }
        }
    }

    #endregion

    #region Methods (Public)

    public static string TypeToString(Type type)
    {
        // Aliases take precedence over the cache and the generated full-name form.
        if (_defaultTypeMap.TryGetValue(type, out var typeName))
        {
            return typeName;
        }

        // GetOrAdd may run TypeToStringCore more than once if two threads miss at the same time,
        // but only one result is kept.
        return _typeToStringMap.GetOrAdd(type, TypeToStringCore);
    }

    public static Type StringToType(string typeName)
    {
        if (_defaultTypeMap.TryGetKey(typeName, out var type))
        {
            return type;
        }

        if (_stringToTypeMap.TryGetValue(typeName, out var cached))
        {
            return cached;
        }

        var resolved = StringToTypeCore(typeName);
        // Only resolved types are cached, so an unresolved name is searched again on every call
        // and can succeed once its assembly is loaded; until then null is returned.
        if (resolved != null)
        {
            _stringToTypeMap.TryAdd(typeName, resolved);
        }

        return resolved!;
    }

    #endregion

    #region Methods (Private)

    private static string TypeToStringCore(Type type)
    {
        var sb = new StringBuilder();

        if (type.IsArray)
        {
            var elementType = type.GetElementType()!;
            int rank = type.GetArrayRank();

            sb.Append(TypeToString(elementType));

            sb.Append('[');
            // A rank-1 array that is not the ordinary zero-based vector, as made by
            // MakeArrayType(1), is written "[*]"; other arrays get rank minus one commas, so int[]
            // gives "int[]" and int[,] gives "int[,]".
            if (IsOneDimensionalArrayNoVector(type))
            {
                sb.Append('*');
            }
            else
            {
                for (int i = 1; i < rank; i++)
                {
                    sb.Append(',');
                }
            }
            sb.Append(']');
            return sb.ToString();
        }

        if (type.IsPointer)
        {
            var elementType = type.GetElementType()!;
            sb.Append(TypeToString(elementType));
            sb.Append('*');
            return sb.ToString();
        }

        if (type.IsByRef)
        {
            var elementType = type.GetElementType()!;
            sb.Append(TypeToString(elementType));
            sb.Append('&');
            return sb.ToString();
        }

        if (type.IsGenericType && !type.IsGenericTypeDefinition &&
            type.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            sb.Append(TypeToString(type.GenericTypeArguments[0]));
            sb.Append('?');
            return sb.ToString();
        }

        var fullName = type.FullName!;
        // A constructed generic's FullName carries assembly-qualified arguments after "[["; they
        // are cut off and rewritten below in this helper's short form, so Dictionary<string,int>
        // becomes "System.Collections.Generic.Dictionary`2[string,int]".
        var index = fullName.IndexOf("[[", StringComparison.Ordinal);
        if (index > 0)
        {
            fullName = fullName[..index];
        }

        sb.Append(fullName);
        if (type.IsGenericType && !type.IsGenericTypeDefinition)
        {
            sb.Append('[');
            string arguments = type.GenericTypeArguments.Select(TypeToString).Combine(",");
            sb.Append(arguments);
            sb.Append(']');
        }

        return sb.ToString();
    }

    private static Type StringToTypeCore(string typeName)
    {
        Type? result = null;
        var sb = new StringBuilder();

        // Resolves the collected name once, at the first suffix or at the end of the text; after
        // that result is set, so later suffixes only wrap it.
        void EnsureType()
        {
            if (result == null && sb.Length > 0)
            {
                result = FindType(sb.ToString());
                sb.Clear();
            }
        }

        for (int i = 0; i < typeName.Length; i++)
        {
            var ch = typeName[i];
            var nextCh = i < typeName.Length - 1 ? typeName[i + 1] : '\0';

            // Suffixes apply in reading order, so "int*[]" makes a pointer type first and then a
            // vector array of that pointer.
            if (ch == '*')
            {
                EnsureType();
                result = result!.MakePointerType();
            }
            else if (ch == '&')
            {
                EnsureType();
                result = result!.MakeByRefType();
            }
            else if (ch == '?')
            {
                EnsureType();
                result = typeof(Nullable<>).MakeGenericType(result!);
            }
            else if (ch == '[' && nextCh == ']')
            {
                EnsureType();
                result = result!.MakeArrayType();
                // Skips the closing bracket of "[]".
                i++;
            }
            else if (ch == '[' && nextCh != ']')
            {
                var endIndex = GetIndexOfClosingBracket(typeName, i);
                // "[]" is handled above, so an endIndex of -1 here means an unmatched '[', which
                // is then dropped without being added to the name.
                if (endIndex > i + 1)
                {
                    var text = typeName.Substring(i + 1, endIndex - i - 1);

                    if (text == "*")
                    {
                        EnsureType();
                        result = result!.MakeArrayType(1);
                        // Steps over the '*' and the closing bracket of "[*]".
                        i += 2;
                    }
                    else if (text.All(x => x == ','))
                    {
                        EnsureType();
                        // For "[,,]" the text is ",,", so the rank is 3, and adding 3 steps over
                        // both commas and the closing bracket.
                        int rank = text.Length + 1;
                        result = result!.MakeArrayType(rank);
                        i += rank;
                    }
                    else
                    {
                        EnsureType();
                        var argumentTypes = GetGenericTypeArguments(text);
                        result = result!.MakeGenericType(argumentTypes);
                        // Moving to the closing bracket lets the loop's increment step past it.
                        i = endIndex;
                    }
                }
            }
            else
            {
                sb.Append(ch);
            }
        }

        EnsureType();

        return result!;
    }

    private static int GetIndexOfClosingBracket(string text, int startIndex)
    {
        // Starting at the opening bracket makes balance 1 at once, so nested pairs are skipped and
        // the matching bracket's index is returned, or -1 if there is none.
        int balance = 0;
        for (int i = startIndex; i < text.Length; i++)
        {
            var ch = text[i];
            if (ch == '[')
            {
                balance++;
            }
            else if (ch == ']')
            {
                balance--;
                if (balance == 0)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    private static bool IsOneDimensionalArrayNoVector(Type type)
    {
        // MakeArrayType() yields the vector type T[]; a rank-1 array that differs from it is the
        // non-vector form written as "[*]".
        return type.GetArrayRank() == 1 && type != type.GetElementType()!.MakeArrayType();
    }

    private static Type[] GetGenericTypeArguments(string text)
    {
        var list = new List<Type>();
        int balance = 0;
        int itemStart = 0;

        for (int i = 0; i < text.Length; i++)
        {
            var ch = text[i];

            if (ch == '[')
            {
                balance++;
            }
            else if (ch == ']')
            {
                balance--;
            }
            else if (ch == ',' && balance == 0)
            {
                var genericArgumentTypeName = text.Substring(itemStart, i - itemStart);
                list.Add(StringToType(genericArgumentTypeName));
                itemStart = i + 1;
            }
        }

        // The last argument has no trailing comma and is taken here; an empty text yields no
        // arguments.
        if (itemStart < text.Length)
        {
            string genericArgumentTypeName = text.Substring(itemStart);
            list.Add(StringToType(genericArgumentTypeName));
        }

        return list.ToArray();
    }

    private static Type FindType(string typeName)
    {
        // Checking aliases here lets short names such as "int" resolve inside generic arguments
        // and before suffixes.
        if (_defaultTypeMap.TryGetKey(typeName, out var type))
        {
            return type;
        }

        // With throwOnError set to false, a failed lookup returns null and falls through to the
        // assembly scan.
        type = Type.GetType(typeName, false);
        if (type != null) { return type; }

        // Type has not been loaded. Search it in each assembly
        var assemblies = AppDomain.CurrentDomain.GetAssemblies();
        foreach (var assembly in assemblies)
        {
            var types = assembly.GetTypes();
            foreach (var assemblyType in types)
            {
                // The match is an exact, case-sensitive comparison of full names; the first loaded
                // assembly that contains the type wins, and null is returned if none does.
                if (typeName == assemblyType.FullName)
                {
                    return assemblyType;
                }
            }
        }

        return null!;
    }

    #endregion
}
