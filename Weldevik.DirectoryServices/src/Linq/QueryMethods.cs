/*
 * Declares marker methods that express bitwise matches inside directory queries. They are meant to
 * be written in query expressions and not called as ordinary code.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.DirectoryServices.Internal.Diagnostics;

namespace Weldevik.DirectoryServices.Linq
{
    public static class QueryMethods
    {
        /// <summary>
        /// These strings equal the names of the methods declared below, so renaming a method means
        /// changing its constant to match.
        /// </summary>
        internal const string BitwiseAndMethodName = "BitwiseAnd";
        internal const string BitwiseOrMethodName = "BitwiseOr";

        /// <exception cref="DirectoryServicesException">Always thrown.</exception>
        public static bool BitwiseAnd<T>(
            [SuppressMessage("ReSharper", "UnusedParameter.Global")]
            T value,
            [SuppressMessage("ReSharper", "UnusedParameter.Global")]
            T bits)
        {
            // MethodBase.GetCurrentMethod passes this method to the error, so the exception can
            // name the method that was called.
            throw Errors.MethodOnlyForQueries(MethodBase.GetCurrentMethod());
        }

        /// <exception cref="DirectoryServicesException">Always thrown.</exception>
        public static bool BitwiseOr<T>(
            [SuppressMessage("ReSharper", "UnusedParameter.Global")]
            T value,
            [SuppressMessage("ReSharper", "UnusedParameter.Global")]
            T bits)
        {
            throw Errors.MethodOnlyForQueries(MethodBase.GetCurrentMethod());
        }
    }
}
