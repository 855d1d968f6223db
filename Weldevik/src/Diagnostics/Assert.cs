/*
 * Debug-only assertion helpers that throw AssertionException when a condition, nullness, string
 * emptiness, equality or identity test fails. Every check is marked Conditional on DEBUG, so the
 * compiler removes each call, including its argument expressions, from callers built without that
 * symbol; side effects inside an argument may therefore never run. Each failing check goes through
 * CreateException. CreateException builds the text from the caller's member name, which the
 * compiler fills in through CallerMemberName, and from the optional message.
 */
namespace Weldevik.Diagnostics;

using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// The debugger steps over these methods, so a failure appears to break on the calling line.
/// </summary>
[DebuggerStepThrough]
public static class Assert
{
    /// <summary>
    /// This is the compilation symbol that every Conditional attribute below names; a call stays in
    /// only when the calling code defines it.
    /// </summary>
    private const string Condition = "DEBUG";

    /// <summary>
    /// DoesNotReturnIf(false) tells nullable flow analysis that code after the call runs only when
    /// condition was true, so facts such as x != null carry forward.
    /// </summary>
    [Conditional(Condition)]
    public static void IsTrue([DoesNotReturnIf(false)] bool condition,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        if (!condition)
        {
            throw CreateException(message, callerMemberName);
        }
    }

    [Conditional(Condition)]
    public static void IsFalse([DoesNotReturnIf(true)] bool condition,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        if (condition)
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void IsNull(object? value,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        if (value != null)
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void IsNotNull([NotNull] object? value,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        if (value == null)
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void IsNullOrEmpty(string? value,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        if (!string.IsNullOrEmpty(value))
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void IsNotNullOrEmpty(string? value,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void AreEqual(object? value1,
        object? value2,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        // The static object.Equals treats two nulls as equal and returns false when only one side
        // is null; otherwise it calls value1.Equals(value2), so a boxed 3 and another boxed 3
        // pass.
        if (!Equals(value1, value2))
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void AreNotEqual(object? value1,
        object? value2,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        if (Equals(value1, value2))
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void AreEqual(string? value1,
        string? value2,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        // string.Equals without a comparison type compares ordinally and case-sensitively, so "a"
        // and "A" fail here; the overload taking a StringComparison relaxes that.
        if (!string.Equals(value1, value2))
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void AreNotEqual(string? value1,
        string? value2,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        if (string.Equals(value1, value2))
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void AreEqual(string? value1,
        string? value2,
        StringComparison comparisonType,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        if (!string.Equals(value1, value2, comparisonType))
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void AreNotEqual(string? value1,
        string? value2,
        StringComparison comparisonType,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        if (string.Equals(value1, value2, comparisonType))
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void AreSame(object? value1,
        object? value2,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        // With both operands typed object, != compares references, so two distinct strings with
        // equal text fail this check.
        if (value1 != value2)
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    public static void AreNotSame(object? value1,
        object? value2,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        if (value1 == value2)
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <exclude/>
    [Conditional(Condition)]
    static void IsInstanceOf(Type type,
        object? value,
        string? message = null,
        [CallerMemberName] string? callerMemberName = null)
    {
        // A null value fails, and so does any value whose runtime type is not the given type, a
        // type derived from it, or an implementer of it.
        if (value == null || !type.IsAssignableFrom(value.GetType()))
        {
            throw CreateException(message, callerMemberName);
        }
    }

    /// <summary>
    /// For a caller named Load with message "bad size", the text is "Load fails: bad size"; a null
    /// or empty message gives just "Load fails". The caller name is also stored in Source.
    /// </summary>
    static AssertionException CreateException(string? message, string? callerMemberName)
    {
        var s = $"{callerMemberName} fails";
        if (!string.IsNullOrEmpty(message))
            s += $": {message}";

        return new AssertionException(s)
        {
            Source = callerMemberName
        };
    }
}

/// <summary>
/// Represents a failed assertion.
/// </summary>
public class AssertionException : Exception
{
    public AssertionException()
    {
    }

    public AssertionException(string? message) : base(message)
    {
    }

    public AssertionException(string? message, Exception? innerException) : base(message, innerException)
    {
    }
}
