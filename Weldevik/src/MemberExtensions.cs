using System.Reflection;
using Weldevik.Diagnostics;

namespace Weldevik
{
    /// <summary>
    /// Contains extension methods for <see cref="MemberInfo"/> instances.
    /// </summary>
    public static class MemberExtensions
    {
        /// <summary>
        /// Gets the <see cref="Type"/> of the specified <paramref name="member"/>.
        /// </summary>
        /// <param name="member">
        /// <see cref="MemberInfo"/> instance.
        /// </param>
        /// <returns>
        /// The <see cref="Type"/> of the <paramref name="member"/>, or <see langword="null"/> if it is neither a property nor a field.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="member"/> is <see langword="null"/>.
        /// </exception>
        public static Type? GetMemberType(this MemberInfo member)
        {
            Checks.CheckArgNotNull(member, nameof(member));

            var pi = member as PropertyInfo;
            if (pi is not null) return pi.PropertyType;
            var fi = member as FieldInfo;
            return fi?.FieldType;
        }

        /// <summary>
        /// Gets the value of the specified <paramref name="member"/> on the supplied object.
        /// </summary>
        /// <param name="instance">
        /// Instance of the object to get the value from.
        /// </param>
        /// <param name="member">
        /// Member to read.
        /// </param>
        /// <returns>
        /// The member value.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="instance"/> is <see langword="null"/>.
        /// -or-
        /// <paramref name="member"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Invalid member.
        /// </exception>
        public static object? GetMemberValue(this object instance, MemberInfo member)
        {
            // The member is checked before the instance.
            Checks.CheckArgNotNull(member, nameof(member));
            Checks.CheckArgNotNull(instance, nameof(instance));

            // Only properties and fields are supported; null passed as the index arguments means
            // non-indexed properties only.
            if (member is PropertyInfo pi) return pi.GetValue(instance, null);
            if (member is FieldInfo fi) return fi.GetValue(instance);

            throw new InvalidOperationException("Invalid member: " + member);
        }

        /// <summary>
        /// Sets the specified <paramref name="member"/> of the <paramref name="instance"/> to a specified value.
        /// </summary>
        /// <param name="instance">
        /// Instance of the object where to set the value.
        /// </param>
        /// <param name="member">
        /// Member to write.
        /// </param>
        /// <param name="value">
        /// Member value.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="instance"/> is <see langword="null"/>.
        /// -or-
        /// <paramref name="member"/> is <see langword="null"/>.
        /// </exception>
        public static void SetMemberValue(this object instance, MemberInfo member, object? value)
        {
            Checks.CheckArgNotNull(member, nameof(member));
            Checks.CheckArgNotNull(instance, nameof(instance));

            (member as PropertyInfo)?.SetValue(instance, value, null);
            (member as FieldInfo)?.SetValue(instance, value);
        }
    }
}
