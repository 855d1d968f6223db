/*
 * Lets callers test for an attribute by type argument instead of a Type object, returning false
 * for a null target rather than calling through; each overload passes typeof(T) to the matching
 * reflection call.
 */
using System;
using System.Reflection;

namespace Weldevik
{
    /// <summary>
    /// Extensions for checking CustomAttributes.
    /// </summary>
    public static class CustomAttributeExtensions
    {
        public static bool IsDefined<T>(this Assembly element)
            where T : Attribute
        {
            // default(Assembly) is null for a reference type, so this is a null test, and the
            // fully qualified name picks the library extension rather than this class's same-named
            // method.
            return element != default(Assembly) && System.Reflection.CustomAttributeExtensions.IsDefined(element, typeof(T));
        }

        public static bool IsDefined<T>(this Module element)
            where T : Attribute
        {
            return element != default(Module) && System.Reflection.CustomAttributeExtensions.IsDefined(element, typeof(T));
        }

        public static bool IsDefined<T>(this MemberInfo element)
            where T : Attribute
        {
            return element != default(MemberInfo) && System.Reflection.CustomAttributeExtensions.IsDefined(element, typeof(T));
        }

        public static bool IsDefined<T>(this MemberInfo element, bool inherit)
            where T : Attribute
        {
            // Attribute.IsDefined honours the inherit flag for properties and events too.
            return element != default(MemberInfo) && Attribute.IsDefined(element, typeof(T), inherit);
        }

        public static bool IsDefined<T>(this ParameterInfo element)
            where T : Attribute
        {
            return element != null && System.Reflection.CustomAttributeExtensions.IsDefined(element, typeof(T));
        }

        public static bool IsDefined<T>(this ParameterInfo element, bool inherit)
            where T : Attribute
        {
            // This resolves to ParameterInfo's own instance method, which C# prefers over
            // extension methods, so it does not call back into this class.
            return element != null && element.IsDefined(typeof(T), inherit);
        }
    }
}
