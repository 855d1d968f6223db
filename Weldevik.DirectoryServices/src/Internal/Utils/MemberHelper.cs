/*
 * Compares and hashes reflection members by metadata token and declaring assembly rather than by
 * object identity, and answers two small type questions about members.
 */
using System;
using System.Reflection;

namespace Weldevik.DirectoryServices.Internal.Utils
{
    internal static class MemberHelper
    {
        internal static bool Equals(MemberInfo? member1, MemberInfo? member2)
        {
            if (member1 == null)
            {
                return member2 == null;
            }

            if (member2 == null)
            {
                return false;
            }

            // Two MemberInfo objects for the same member, such as ones obtained through a base and
            // a derived type, share a token and a declaring assembly and so compare equal.
            if (member1.MetadataToken != member2.MetadataToken)
            {
                return false;
            }

            Type? declaringType1 = member1.DeclaringType;
            Type? declaringType2 = member2.DeclaringType;

            if (declaringType1 == null)
            {
                return declaringType2 == null;
            }

            if (declaringType2 == null)
            {
                return false;
            }

            return declaringType1.Assembly == declaringType2.Assembly;
        }

        internal static int GetHashCode(MemberInfo? member)
        {
            if (member == null)
            {
                return 0;
            }

            // Hashes the same two inputs that Equals checks, so members that compare equal hash
            // alike; null hashes to 0.
            int hashCode = member.MetadataToken;

            if (member.DeclaringType != null)
            {
                hashCode ^= member.DeclaringType.Assembly.GetHashCode();
            }

            return hashCode;
        }

        internal static Type? GetMemberType(MemberInfo member)
        {
            if (member is FieldInfo field)
            {
                return field.FieldType;
            }
            else if (member is PropertyInfo property)
            {
                return property.PropertyType;
            }
            else
            {
                return null;
            }
        }

        internal static bool IsPrivate(PropertyInfo property)
        {
            // GetGetMethod and GetSetMethod without arguments return only public accessors, so the
            // result is true exactly when the property has neither a public getter nor a public
            // setter.
            MethodInfo? methodInfo = property.GetGetMethod() ?? property.GetSetMethod();

            return methodInfo == null || methodInfo.IsPrivate;
        }
    }
}
