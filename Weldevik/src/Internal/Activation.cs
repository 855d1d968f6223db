/*
 * Creates an object of a runtime type through a chain of fallbacks. It tries
 * Activator.CreateInstance first, then the type's public and non-public instance constructors, and
 * finally hands the type to RuntimeServices.GetUninitializedObject. The parameterless path lets an
 * exception thrown inside a constructor escape. The overload taking arguments swallows every
 * failure and reaches the last step. The generic overloads only wrap the Type-based ones and cast
 * the result.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Weldevik.Runtime;

namespace Weldevik.Internal;

internal static class Activation
{
    #region Methods

    /// <summary>
    /// A null type returns null at once; the attribute tells nullable analysis that a non-null type
    /// gives a non-null result.
    /// </summary>
    [return: NotNullIfNotNull("type")]
    public static object? CreateInstance(Type? type)
    {
        if (type == null)
        {
            return null;
        }

        // Try fast activator first
        try
        {
            // Passing true allows non-public parameterless constructors. Any other failure falls
            // through to the next step; an exception thrown by the constructor itself is propagated.
            return Activator.CreateInstance(type, true);
        }
        catch (TargetInvocationException)
        {
            throw;
        }
        catch (Exception)
        {
        }

        // Try with parameterless constructor
        try
        {
            // Reached only when Activator failed for a reason other than the constructor throwing.
            // Picks the first instance constructor of any visibility with no parameters, and falls
            // through to the last step if there is none.
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(x => x.GetParameters().Length == 0);

            if (constructor != null)
            {
                return constructor.Invoke(null);
            }
        }
        catch (TargetInvocationException)
        {
            throw;
        }
        catch (Exception)
        {
        }

        // Create uninitialized object
        return RuntimeServices.GetUninitializedObject(type);
    }

    [return: NotNullIfNotNull("type")]
    public static object? CreateInstance(Type? type, params object?[]? args)
    {
        if (type == null)
        {
            return null;
        }

        // Try fast activator first
        try
        {
            // Any exception here, including one thrown by a matching constructor, is ignored and
            // the constructor search below is tried.
            return Activator.CreateInstance(type, args);
        }
        catch (Exception)
        {
        }

        // Get candidates
        try
        {
            // Keeps constructors whose parameter count equals args.Length; a null args array
            // throws here and is caught, which leads to the last step.
            var candidates = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(x => x.GetParameters().Length == args!.Length)
                .ToList();

            // Count candidates
            if (candidates.Count == 1)
            {
                // We only have one candidate, so invoke it
                return candidates[0].Invoke(args);
            }

            // Constructors with the same count are told apart by the runtime types of the
            // arguments; the first one in GetConstructors order whose parameters all accept them
            // is invoked.
            if (candidates.Count > 1)
            {
                // We need to check parameter types
                var argTypes = args!.Select(x => x?.GetType()).ToArray();

                foreach (var candidate in candidates)
                {
                    // Get parameters
                    var parameterTypes =
                        candidate.GetParameters().Select(x => x.ParameterType).ToArray();

                    // Check compatibility
                    if (!AreTypesCompatible(argTypes, parameterTypes))
                    {
                        continue;
                    }

                    // We found the constructor
                    return candidate.Invoke(args);
                }
            }
        }
        catch (Exception)
        {
        }

        // Create uninitialized object
        return RuntimeServices.GetUninitializedObject(type);
    }

    public static T? CreateInstance<T>()
    {
        return (T?)CreateInstance(typeof(T));
    }

    public static T? CreateInstance<T>(params object?[]? args)
    {
        return (T?)CreateInstance(typeof(T), args);
    }

    /// <summary>
    /// True only when every argument type is non-null and assignable to the parameter at the same
    /// position, so a null argument never matches. An int argument fits an object parameter but not
    /// a long one, since IsAssignableFrom does no numeric widening.
    /// </summary>
    private static bool AreTypesCompatible(Type?[] argTypes, Type?[] parameterTypes)
    {
        if (argTypes.Length != parameterTypes.Length)
        {
            return false;
        }

        for (int i = 0; i < argTypes.Length; i++)
        {
            var argType = argTypes[i];
            var parameterType = parameterTypes[i];

            if (argType == null || parameterType == null)
            {
                return false;
            }

            if (!parameterType.IsAssignableFrom(argType))
            {
                return false;
            }
        }

        return true;
    }

    #endregion
}
