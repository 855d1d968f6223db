/*
 * Compares and hashes reflection members by metadata token plus the declaring type's assembly, so
 * two MemberInfo objects for one member can match without being the same object. It also reads the
 * type of a field or property, and tells whether a property lacks any public accessor.
 */
using System.Reflection;

namespace Weldevik.Internal;

internal static class MemberHelper
{
    #region Methods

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

        if (member1.MetadataToken != member2.MetadataToken)
        {
            return false;
        }

        var declaringType1 = member1.DeclaringType;
        var declaringType2 = member2.DeclaringType;

        if (declaringType1 == null)
        {
            return declaringType2 == null;
        }

        if (declaringType2 == null)
        {
            return false;
        }

        // Tokens are unique only within a module, so the assemblies must also match; members
        // without a declaring type match on the token alone.
        return declaringType1.Assembly == declaringType2.Assembly;
    }

    internal static int GetHashCode(MemberInfo? member)
    {
        if (member == null)
        {
            return 0;
        }

        int loc1 = member.MetadataToken;

        if (member.DeclaringType != null)
        {
            // Mixes in the same assembly that Equals compares, so equal members get equal hash
            // codes.
            loc1 ^= member.DeclaringType.Assembly.GetHashCode();
        }

        return loc1;
    }

    internal static Type? GetMemberType(MemberInfo member)
    {
        if (member is FieldInfo fieldInfo)
        {
            return fieldInfo.FieldType;
        }

        if (member is PropertyInfo propertyInfo)
        {
            return propertyInfo.PropertyType;
        }

        return null;
    }

    internal static bool IsPrivate(PropertyInfo? property)
    {
        if (property == null)
        {
            return false;
        }

        // With no argument, GetGetMethod and GetSetMethod return public accessors only, so a
        // property counts as private when it has neither a public getter nor a public setter.
        var method = property.GetGetMethod() ?? property.GetSetMethod();

        return method == null || method.IsPrivate;
    }

    #endregion
}
