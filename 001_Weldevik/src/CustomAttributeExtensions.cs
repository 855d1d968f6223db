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
            // A null element returns false instead of throwing.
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
            // The inherit flag is passed through unchanged; for MemberInfo the instance method
            // honours it.
            return element != default(MemberInfo) && element.IsDefined(typeof(T), inherit);
        }

        public static bool IsDefined<T>(this ParameterInfo element)
            where T : Attribute
        {
            return element != null && System.Reflection.CustomAttributeExtensions.IsDefined(element, typeof(T));
        }

        public static bool IsDefined<T>(this ParameterInfo element, bool inherit)
            where T : Attribute
        {
            // For ParameterInfo the instance IsDefined is called with the caller's inherit flag.
            return element != null && element.IsDefined(typeof(T), inherit);
        }
    }
}
