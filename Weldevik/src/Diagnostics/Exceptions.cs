/*
 * Factory methods that build, but do not throw, the exception objects for argument, cast, stream,
 * serialization and expression errors, so each message text is written in one place. Callers such
 * as Checks throw the returned instance themselves, so the stack trace starts at their throw site.
 * Messages are built by interpolating or concatenating the arguments' text.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Weldevik.Diagnostics;

/// <summary>
/// Without an access modifier the class is internal, so even its public member is visible only
/// inside this assembly.
/// </summary>
static class Exceptions
{
    internal static ArgumentException Argument_EmptyValue(string parameterName)
    {
        return new ArgumentException("The value must not be empty.", parameterName);
    }

    /// <summary>
    /// arg is formatted through its ToString. When Checks passes a Type, the message therefore
    /// shows that type's name rather than an instance's text.
    /// </summary>
    internal static ArgumentException Argument_ExpectedType(object arg, string parameterName, Type expectedType)
    {
        var msg = $"\"{arg}\" must be an instance of \"{expectedType.FullName}\".";

        return new ArgumentException(msg, parameterName);
    }

    internal static ArgumentException Argument_InterfaceExpected(Type arg, string parameterName)
    {
        var msg = "The type \"" + arg.FullName + "\" must be an interface.";

        return new ArgumentException(msg, parameterName);
    }

    internal static ArgumentException Argument_UndefinedEnumerationValue(object arg, string parameterName)
    {
        var msg = $"The enumeration value \"{arg}\" of type \"{arg.GetType().FullName}\" is not defined.";

        return new ArgumentException(msg, parameterName);
    }

    /// <summary>
    /// ArgumentOutOfRangeException keeps arg as its ActualValue, boxing value types. The generic
    /// parameter lets Checks pass any comparable struct without a cast.
    /// </summary>
    internal static ArgumentOutOfRangeException Argument_NegativeValue<T>(T arg, string parameterName)
    {
        var msg = "The value must not be negative.";

        return new ArgumentOutOfRangeException(parameterName, arg, msg);
    }

    internal static ArgumentOutOfRangeException Argument_NotLessThan<T>(T arg, string parameterName, T minValue)
    {
        // Interpolation formats minValue with the current culture. A minValue of 0 gives "The
        // value must not be less than 0.", while a double such as 1.5 may print with a comma.
        var msg = $"The value must not be less than {minValue}.";

        return new ArgumentOutOfRangeException(parameterName, arg, msg);
    }

    internal static ArgumentOutOfRangeException Argument_NotGreaterThan<T>(T arg, string parameterName, T maxValue)
    {
        var msg = $"The value must not be greater than {maxValue}.";

        return new ArgumentOutOfRangeException(parameterName, arg, msg);
    }

    internal static ArgumentOutOfRangeException Argument_NotInRange<T>(T arg, string parameterName, T minValue, T maxValue)
    {
        var msg = $"The value must be in the range from {minValue} to {maxValue}.";

        return new ArgumentOutOfRangeException(parameterName, arg, msg);
    }

    internal static ArgumentOutOfRangeException Argument_InvalidCount<T>(T arg, string parameterName)
    {
        var msg = $"The count is invalid: {arg}.";

        return new ArgumentOutOfRangeException(parameterName, arg, msg);
    }

    internal static ArgumentOutOfRangeException Argument_InvalidIndex<T>(T arg, string parameterName)
    {
        var msg = $"The index is invalid: {arg}.";

        return new ArgumentOutOfRangeException(parameterName, arg, msg);
    }

    internal static ArgumentOutOfRangeException Argument_InvalidLength<T>(T arg, string parameterName)
    {
        var msg = $"The length is invalid: {arg}.";

        return new ArgumentOutOfRangeException(parameterName, arg, msg);
    }

    internal static ArgumentOutOfRangeException Argument_InvalidOffset<T>(T arg, string parameterName)
    {
        var msg = $"The offset is invalid: {arg}.";

        return new ArgumentOutOfRangeException(parameterName, arg, msg);
    }

    /// <summary>
    /// No parameter name is passed, so ParamName stays null; the message speaks of offset and count
    /// together.
    /// </summary>
    internal static ArgumentException Argument_InvalidOffsetCount()
    {
        var msg = $"Offset and count were out of bounds for the array.";

        return new ArgumentException(msg);
    }

    /// <summary>
    /// The index appears in the text, for example "Invalid high surrogate at index 4.", and the
    /// parameter name goes to ParamName.
    /// </summary>
    internal static ArgumentException Argument_InvalidHighSurrogate(string parameterName, int index)
    {
        var msg = $"Invalid high surrogate at index {index}.";

        return new ArgumentException(msg, parameterName);
    }

    internal static ArgumentException Argument_InvalidLowSurrogate(string parameterName, int index)
    {
        var msg = $"Invalid low surrogate at index {index}.";

        return new ArgumentException(msg, parameterName);
    }

    /// <summary>
    /// The message quotes the value's text and the full names of both types. Converting "abc" to
    /// int, for example, names System.String and System.Int32.
    /// </summary>
    internal static InvalidCastException InvalidCast(object value, Type sourceType, Type destType)
    {
        var msg = $"Cannot convert value \"{value}\" from type \"{sourceType.FullName}\" to type \"{destType.FullName}\".";

        return new InvalidCastException(msg);
    }

    public static InvalidOperationException MetaModel_Cannot_Create_MemberAccessor(MemberInfo member)
    {
        var msg = $"Cannot create member accessor for {member}.";

        return new InvalidOperationException(msg);
    }

    internal static System.IO.IOException IO_EndOfFile()
    {
        return new System.IO.IOException("Unable to read beyond the end of the stream.");
    }

    internal static InvalidOperationException Serialization_NotSupportedType(Type type)
    {
        var msg = "The type \"" + type.FullName + "\" cannot be serialized or deserialized. Either a serialization custom attribute is missing or the type is not supported.";

        return new InvalidOperationException(msg);
    }

    internal static InvalidOperationException Expressions_DynamicEpressionsNotSupported()
    {
        return new InvalidOperationException("Dynamic expressions are not supported.");
    }

    internal static InvalidOperationException Expressions_EpressionExtensionsNotSupported()
    {
        return new InvalidOperationException("Expression extensions are not supported.");
    }

    internal static InvalidOperationException Expressions_ExpressionTypeNotSupported(ExpressionType type)
    {
        // Interpolating the enum prints its member name, so ExpressionType.Quote yields "The
        // expression type Quote is not supported."
        var msg = $"The expression type {type} is not supported.";

        return new InvalidOperationException(msg);
    }
}
