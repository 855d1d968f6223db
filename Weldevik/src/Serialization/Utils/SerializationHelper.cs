/*
 * Shared helpers for the serializers. They read per-member format settings, with defaults when no
 * member metadata is given, and classify types and arrays. They also turn reflection members into
 * string keys and find them again from those keys. Types are converted to and from "TypeName,
 * AssemblyName" text through a SerializationBinder. Callers that pass no binder share one
 * DefaultSerializationBinder, which is created on first use.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Utils
{
    internal static class SerializationHelper
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the binder once even under concurrent first
        /// calls.
        /// </summary>
        private static Lazy<SerializationBinder> _defaultSerializationBinder = new Lazy<SerializationBinder>(() => new DefaultSerializationBinder());

        internal static DateTimeKind GetDateTimeKind(SerializationMetaMember metaMember)
        {
            // These defaults match the ones SerializationMetaMember uses when a member has no
            // DataFormatAttribute.
            return metaMember?.DateTimeKind ?? DateTimeKind.Unspecified;
        }

        internal static DataEnumFormat GetEnumFormat(SerializationMetaMember metaMember)
        {
            return metaMember?.DataEnumFormat ?? DataEnumFormat.Number;
        }

        public static bool IsFinalType(Type type)
        {
            return type.IsSealed || type.IsPrimitive || type.IsValueType || type.IsArray;
        }

        public static bool IsJaggedArray(Type type)
        {
            // int[][] is jagged, while int[,] and int[] are not.
            return type.IsArray && type.GetElementType().IsArray;
        }

        public static bool IsOneDimensionalArray(Type type)
        {
            // int[][] also counts as one-dimensional here, because only the outer rank is checked.
            return type.IsArray && type.GetArrayRank() == 1;
        }

        public static bool IsMultiDimensionalArray(Type type)
        {
            return type.IsArray && type.GetArrayRank() > 1;
        }

        public static string GetMemberName(MemberInfo value)
        {
            // в отдельных случаях попадаются выделенные производные типы от MethodInfo,
            // поэтому проверка осуществляется через приведение типов
            // это приведет к тому, что имя будет возвращаться всегда для обобщенных методов
            
            MethodInfo methodInfo = value as MethodInfo;

            // Methods and constructors are keyed by their ToString signature, such as "Void
            // Run(Int32)", so that overloads stay distinct. Any closed generic method collapses to
            // its definition's signature.
            if (methodInfo != null)
            {
                if (methodInfo.IsGenericMethod)
                {
                    methodInfo = methodInfo.GetGenericMethodDefinition();
                }

                return methodInfo.ToString();
            }

            ConstructorInfo constructorInfo = value as ConstructorInfo;

            if (constructorInfo != null)
            {
                return constructorInfo.ToString();
            }

            // Fields, properties, events and nested types are keyed by bare name only.
            return value.Name;
        }

        public static MemberInfo GetMember(Type declaringType, Type memberType, string memberName)
        {
            // This is the inverse of GetMemberName. memberType is the member's reflection type, so
            // runtime subclasses of MethodInfo still match. GetMethods returns generic
            // definitions, so a generic method comes back open, and the caller must close it.
            // Returns null when nothing matches.
            if (typeof(MethodInfo).IsAssignableFrom(memberType))
            {
                return declaringType
                    .GetMethods(BindingFlags.Instance |
                                BindingFlags.Static |
                                BindingFlags.Public |
                                BindingFlags.NonPublic |
                                BindingFlags.FlattenHierarchy |
                                BindingFlags.OptionalParamBinding)
                    .FirstOrDefault(x => x.ToString() == memberName);
            }

            if (typeof(ConstructorInfo).IsAssignableFrom(memberType))
            {
                return declaringType
                    .GetConstructors(BindingFlags.Instance |
                                     BindingFlags.Static |
                                     BindingFlags.Public |
                                     BindingFlags.NonPublic |
                                     BindingFlags.FlattenHierarchy)
                    .FirstOrDefault(x => x.ToString() == memberName);
            }

            // Events and all remaining members match by Name. If several members share a name,
            // whichever reflection lists first is returned.
            if (typeof(EventInfo).IsAssignableFrom(memberType))
            {
                return declaringType
                    .GetEvents(BindingFlags.Instance |
                               BindingFlags.Static |
                               BindingFlags.Public |
                               BindingFlags.NonPublic |
                               BindingFlags.FlattenHierarchy)
                    .FirstOrDefault(x => x.Name == memberName);
            }

            return declaringType
                .GetMembers(BindingFlags.Instance |
                            BindingFlags.Static |
                            BindingFlags.Public |
                            BindingFlags.NonPublic |
                            BindingFlags.FlattenHierarchy)
                .FirstOrDefault(x => x.Name == memberName);
        }

        public static string TypeToString(Type type)
        {
            return TypeToString(type, null);
        }

        public static string TypeToString(Type type, SerializationBinder binder)
        {
            if (binder == null)
            {
                binder = _defaultSerializationBinder.Value;
            }

            // The binder may leave the assembly name null or empty. In that case only the type
            // name is returned, with no trailing comma.
            binder.BindToName(type, out var assemblyName, out var typeName);

            if (!string.IsNullOrEmpty(assemblyName))
            {
                return typeName + ", " + assemblyName;
            }

            return typeName;
        }

        public static Type StringToType(string fullTypeName)
        {
            return StringToType(fullTypeName, null, null);
        }

        public static Type StringToType(string fullTypeName, SerializationBinder binder)
        {
            return StringToType(fullTypeName, null, binder);
        }

        public static Type StringToType(string fullTypeName, Type defaultType, SerializationBinder binder)
        {
            if (binder == null)
            {
                binder = _defaultSerializationBinder.Value;
            }

            // Only a comma outside brackets splits the text.
            // "System.Collections.Generic.List`1[[System.Int32, mscorlib]], mscorlib" gives the
            // type "System.Collections.Generic.List`1[[System.Int32, mscorlib]]" and the assembly
            // "mscorlib".
            GetAssemblyAndType(fullTypeName, out string assemblyName, out string typeName);

            Type type = binder.BindToType(assemblyName, typeName);

            // When the binder finds nothing, defaultType is returned; the shorter overloads pass
            // null for it.
            return type ?? defaultType;
        }

        private static void GetAssemblyAndType(string fullTypeName, out string assemblyName, out string typeName)
        {
            int? assemblyDelimiterIndex = GetAssemblyDelimiterIndex(fullTypeName);

            if (assemblyDelimiterIndex != null)
            {
                // Both parts are trimmed, so the space after the comma is dropped.
                assemblyName = fullTypeName.Substring(assemblyDelimiterIndex.Value + 1).Trim();
                typeName = fullTypeName.Substring(0, assemblyDelimiterIndex.Value).Trim();
            }
            else
            {
                assemblyName = null;
                // Without a top-level comma the whole string, untrimmed, is taken as the type
                // name.
                typeName = fullTypeName;
            }
        }

        private static int? GetAssemblyDelimiterIndex(string fullTypeName)
        {
            // This counts bracket depth, so commas inside generic argument lists are skipped.
            int totalOpenBrackets = 0;

            for (int i = 0; i < fullTypeName.Length; i++)
            {
                switch (fullTypeName[i])
                {
                    case ',' when totalOpenBrackets == 0:
                        return i;
                    case '[':
                        totalOpenBrackets++;
                        break;
                    case ']':
                        totalOpenBrackets--;
                        break;
                }
            }

            return null;
        }
    }
}
