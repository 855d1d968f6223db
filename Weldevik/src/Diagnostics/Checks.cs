using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Weldevik.Diagnostics;

[DebuggerStepThrough]
public static class Checks
{
    /// <summary>
    /// Checks if an enumeration has a defined value.
    /// </summary>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <exception cref="System.ArgumentNullException">Parameter argument is null.</exception>
    /// <exception cref="System.ArgumentException">Parameter value doesn't have a defined value (value may be not of the same type as the enumeration).</exception>
    public static void CheckArgIsDefined(Enum arg, string parameterName)
    {
        if (arg == null)
        {
            throw new ArgumentNullException(parameterName);
        }

        // IsEnumDefined matches only single declared values. A combined flags value such as A|B
        // fails unless that combination is itself declared.
        if (!arg.GetType().IsEnumDefined(arg))
        {
            throw Exceptions.Argument_UndefinedEnumerationValue(arg, parameterName);
        }
    }

    /// <summary>
    /// Checks the type of an object.
    /// </summary>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="expectedType">Type of the expected.</param>
    /// <exception cref="System.ArgumentNullException">Parameter argument is null.</exception>
    /// <exception cref="System.ArgumentException">Parameter value isn't assignable to the expected type.</exception>
    public static void CheckArgIsType(object arg, string parameterName, Type expectedType)
    {
        if (arg == null)
        {
            throw new ArgumentNullException(parameterName);
        }

        // The argument is checked before expectedType, so a call where both are null reports
        // parameterName, not expectedType.
        if (expectedType == null)
        {
            throw new ArgumentNullException(nameof(expectedType));
        }

        // A Type passed as arg is checked as that type rather than as System.Type. For example,
        // passing typeof(List<int>) with expectedType IList passes, while passing a plain
        // List<int> instance also passes because its runtime type is used.
        var type = arg as Type ?? arg.GetType();

        // Assignability includes base classes and implemented interfaces, so the argument need not
        // be exactly expectedType.
        if (!(expectedType.GetTypeInfo().IsAssignableFrom(type.GetTypeInfo())))
        {
            throw Exceptions.Argument_ExpectedType(arg, parameterName, expectedType);
        }
    }

    /// <summary>
    /// Checks the type of an object.
    /// </summary>
    /// <typeparam name="T">The expected type.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <exception cref="System.ArgumentNullException">Parameter argument is null.</exception>
    /// <exception cref="System.ArgumentException">Parameter value isn't assignable to the expected type.</exception>
    public static void CheckArgIsType<T>(object arg, string parameterName)
    {
        CheckArgIsType(arg, parameterName, typeof(T));
    }

    /// <summary>
    /// Checks that a type is an interface.
    /// </summary>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <exception cref="System.ArgumentNullException">Parameter argument is null.</exception>
    /// <exception cref="System.ArgumentException">Parameter type isn't an interface.</exception>
    public static void CheckTypeIsInterface(Type arg, string parameterName)
    {
        if (arg == null)
        {
            throw new ArgumentNullException(parameterName);
        }

        if (!arg.IsInterface)
        {
            throw Exceptions.Argument_InterfaceExpected(arg, parameterName);
        }
    }

    /// <summary>
    /// Checks if a value is not null.
    /// </summary>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <exception cref="System.ArgumentNullException">Parameter argument is null.</exception>
    public static void CheckArgNotNull(object? arg, [CallerArgumentExpression(nameof(arg))] string parameterName = "")
    {
        if (arg == null)
        {
            throw new ArgumentNullException(parameterName);
        }
    }

    /// <summary>
    /// Checks if a value is not null, in debug builds only.
    /// </summary>
    [Conditional("DEBUG")]
    public static void DebugCheckArgNotNull(object? arg, string parameterName)
        => CheckArgNotNull(arg, parameterName);

    /// <summary>
    /// Checks that a string has at least one characters, in debug builds only.
    /// </summary>
    [Conditional("DEBUG")]
    public static void DebugCheckArgNotNullOrEmpty(string? arg, string parameterName)
        => CheckArgNotNullOrEmpty(arg, parameterName);

    /// <summary>
    /// Checks that a string has at least one characters.
    /// </summary>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <exception cref="System.ArgumentNullException">Parameter argument is null.</exception>
    /// <exception cref="System.ArgumentException">Parameter argument is empty.</exception>
    public static void CheckArgNotNullOrEmpty(string? arg, string parameterName)
    {
        if (arg == null)
        {
            throw new ArgumentNullException(parameterName);
        }

        if (arg.Length == 0)
        {
            throw Exceptions.Argument_EmptyValue(parameterName);
        }
    }

    /// <summary>
    /// Checks that a collection contains at least one element.
    /// </summary>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <exception cref="System.ArgumentNullException">Parameter argument is null.</exception>
    /// <exception cref="System.ArgumentException">Parameter argument is empty.</exception>
    public static void CheckArgNotNullOrEmpty<T>(IEnumerable<T> arg, string parameterName)
    {
        if (arg == null)
        {
            throw new ArgumentNullException(parameterName);
        }

        // Any() begins enumerating the sequence. A lazy or single-pass sequence is partly consumed
        // here, and its first element may be lost to the caller.
        if (!arg.Any())
        {
            throw Exceptions.Argument_EmptyValue(parameterName);
        }
    }

    /// <summary>
    /// Check that a value is not negative.
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is negative.</exception>
    public static void CheckArgNotNegative<T>(T arg, string parameterName) where T : struct, IComparable
    {
        // The zero point is default(T), which is 0 for numeric types. For an enum, the zero point
        // is the member whose underlying value is 0.
        if (arg.CompareTo(default(T)) < 0)
        {
            throw Exceptions.Argument_NegativeValue(arg, parameterName);
        }
    }

    /// <summary>
    /// Checks that a value is not less than a minimum value.
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="minValue">The min value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is less than minValue.</exception>
    public static void CheckArgNotLessThan<T>(T arg, string parameterName, T minValue) where T : struct, IComparable
    {
        // Both bounds are inclusive throughout this class, so an arg equal to minValue or maxValue
        // passes.
        if (arg.CompareTo(minValue) < 0)
        {
            throw Exceptions.Argument_NotLessThan(arg, parameterName, minValue);
        }
    }

    /// <summary>
    /// Checks that a value is not greater than a maximum value.
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="maxValue">The max value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is greater than maxValue.</exception>
    public static void CheckArgNotGreaterThan<T>(T arg, string parameterName, T maxValue) where T : struct, IComparable
    {
        if (arg.CompareTo(maxValue) > 0)
        {
            throw Exceptions.Argument_NotGreaterThan(arg, parameterName, maxValue);
        }
    }

    /// <summary>
    /// Checks that a value is in a given range.
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="minValue">The min value.</param>
    /// <param name="maxValue">The max value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is outside the given range.</exception>
    public static void CheckArgInRange<T>(T arg, string parameterName, T minValue, T maxValue) where T : struct, IComparable
    {
        if ((arg.CompareTo(minValue) < 0) || (arg.CompareTo(maxValue) > 0))
        {
            throw Exceptions.Argument_NotInRange(arg, parameterName, minValue, maxValue);
        }
    }

    /// <summary>
    /// Checks that a count value is in the allowed range (0 ... maxValue).
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="maxValue">The max value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is outside the indicated range.</exception>
    public static void CheckCountArgInRange<T>(T arg, string parameterName, T maxValue) where T : struct, IComparable
    {
        // Counts run from 0 to maxValue inclusive. For example, with maxValue 5, a count of 5
        // passes and 6 throws.
        if ((arg.CompareTo(default(T)) < 0) || (arg.CompareTo(maxValue) > 0))
        {
            throw Exceptions.Argument_InvalidCount(arg, parameterName);
        }
    }

    /// <summary>
    /// Checks that a count value is in the allowed range (minValue ... maxValue).
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="minValue">The min value.</param>
    /// <param name="maxValue">The max value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is outside the indicated range.</exception>
    public static void CheckCountArgInRange<T>(T arg, string parameterName, T minValue, T maxValue) where T : struct, IComparable
    {
        if ((arg.CompareTo(minValue) < 0) || (arg.CompareTo(maxValue) > 0))
        {
            throw Exceptions.Argument_InvalidCount(arg, parameterName);
        }
    }

    /// <summary>
    /// Checks that an index value is in the allowed range (0 ... maxValue).
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="maxValue">The max value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is outside the indicated range.</exception>
    public static void CheckIndexArgInRange<T>(T arg, string parameterName, T maxValue) where T : struct, IComparable
    {
        // The index upper bound is inclusive, so callers that need an index strictly below a
        // length must pass length - 1. Passing the length itself admits one position past the end.
        if ((arg.CompareTo(default(T)) < 0) || (arg.CompareTo(maxValue) > 0))
        {
            throw Exceptions.Argument_InvalidIndex(arg, parameterName);
        }
    }

    /// <summary>
    /// Checks that an index value is in the allowed range (minValue ... maxValue).
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="minValue">The min value.</param>
    /// <param name="maxValue">The max value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is outside the indicated range.</exception>
    public static void CheckIndexArgInRange<T>(T arg, string parameterName, T minValue, T maxValue) where T : struct, IComparable
    {
        if ((arg.CompareTo(minValue) < 0) || (arg.CompareTo(maxValue) > 0))
        {
            throw Exceptions.Argument_InvalidIndex(arg, parameterName);
        }
    }

    /// <summary>
    /// Checks for valid index and count values.
    /// </summary>
    /// <param name="indexArg">The index value.</param>
    /// <param name="indexArgName">Name of the index parameter.</param>
    /// <param name="countArg">The count value.</param>
    /// <param name="countArgName">Name of the count parameter.</param>
    /// <param name="minValue">The min value (lower bound).</param>
    /// <param name="maxValue">The max value (upper bound).</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter value or count are outside the indicated range.</exception>
    public static void CheckIndexCountArgInRange(int indexArg, string indexArgName, int countArg, string countArgName, int minValue, int maxValue)
    {
        // The index is validated first so that the remaining span below can never be negative.
        // With minValue 0, maxValue 10 and index 4, count may be 0 through 6, so index + count
        // never exceeds maxValue.
        CheckIndexArgInRange(indexArg, indexArgName, minValue, maxValue);
        // A count of 0 is always allowed here. When the index equals maxValue, only 0 passes.
        CheckCountArgInRange(countArg, countArgName, 0, maxValue - indexArg);
    }

    /// <summary>
    /// Checks that a length value is in the allowed range (0 ... maxValue).
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="maxValue">The max value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is outside the indicated range.</exception>
    public static void CheckLengthArgInRange<T>(T arg, string parameterName, T maxValue) where T : struct, IComparable
    {
        // A length equal to maxValue is accepted, so a full-length span passes.
        if ((arg.CompareTo(default(T)) < 0) || (arg.CompareTo(maxValue) > 0))
        {
            throw Exceptions.Argument_InvalidLength(arg, parameterName);
        }
    }

    /// <summary>
    /// Checks that a length value is in the allowed range (minValue ... maxValue).
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="minValue">The min value.</param>
    /// <param name="maxValue">The max value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is outside the indicated range.</exception>
    public static void CheckLengthArgInRange<T>(T arg, string parameterName, T minValue, T maxValue) where T : struct, IComparable
    {
        if ((arg.CompareTo(minValue) < 0) || (arg.CompareTo(maxValue) > 0))
        {
            throw Exceptions.Argument_InvalidLength(arg, parameterName);
        }
    }

    /// <summary>
    /// Checks that an offset value is in the allowed range (0 ... maxValue).
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="maxValue">The max value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is outside the indicated range.</exception>
    public static void CheckOffsetArgInRange<T>(T arg, string parameterName, T maxValue) where T : struct, IComparable
    {
        // An offset equal to maxValue is accepted, pointing just past the last element when
        // maxValue is a length.
        if ((arg.CompareTo(default(T)) < 0) || (arg.CompareTo(maxValue) > 0))
        {
            throw Exceptions.Argument_InvalidOffset(arg, parameterName);
        }
    }

    /// <summary>
    /// Checks that an offset value is in the allowed range (minValue ... maxValue).
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    /// <param name="arg">The argument.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="minValue">The min value.</param>
    /// <param name="maxValue">The max value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">Parameter argument is outside the indicated range.</exception>
    public static void CheckOffsetArgInRange<T>(T arg, string parameterName, T minValue, T maxValue) where T : struct, IComparable
    {
        if ((arg.CompareTo(minValue) < 0) || (arg.CompareTo(maxValue) > 0))
        {
            throw Exceptions.Argument_InvalidOffset(arg, parameterName);
        }
    }
}
