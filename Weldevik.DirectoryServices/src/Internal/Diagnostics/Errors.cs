/*
 * Builds the exceptions the library raises and returns them without throwing, so call sites write
 * throw Errors.Xxx(...) and the stack trace starts there. The exceptions fall into three groups.
 * DirectoryException covers LINQ expressions and methods that are not supported.
 * InvalidOperationException and NotSupportedException cover misuse of entries, members and types.
 * MappingException covers mismatches between entity members and the directory schema. Messages
 * name the offending type and member from the metadata or reflection objects passed in.
 */
using System;
using System.Diagnostics;
using System.DirectoryServices.ActiveDirectory;
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Diagnostics;

/// <summary>
/// DebuggerStepThrough makes the debugger step over these factories, so stepping lands back at the
/// throw in the caller.
/// </summary>
[DebuggerStepThrough]
internal static class Errors
{
    // exceptions regarding expressions

    internal static DirectoryException NotSupported_Aggregate_Functions()
    {
        return new DirectoryException("Aggregate functions are not supported.");
    }

    internal static DirectoryException NotSupported_UnaryOperator(UnaryExpression node)
    {
        // The message shows the ExpressionType name, for example "The unary operator Not is not
        // supported."
        return new DirectoryException($"The unary operator {node.NodeType} is not supported.");
    }

    internal static DirectoryException NotSupported_BinaryOperator(BinaryExpression node)
    {
        return new DirectoryException($"The binary operator {node.NodeType} is not supported.");
    }

    internal static DirectoryException NotSupported_Method(MethodBase method)
    {
        // A method without a declaring type renders as a leading dot followed by its name, because
        // a null interpolates as empty text.
        return new DirectoryException($"The method {method.DeclaringType?.FullName}.{method.Name} is not supported.");
    }

    internal static DirectoryException NotSupported_Method(MethodCallExpression expression)
    {
        // This overload for a call node reports the node's target method.
        return NotSupported_Method(expression.Method);
    }

    internal static DirectoryException NotSupported_Member(MemberInfo member)
    {
        return new DirectoryException($"The member {member.DeclaringType?.FullName}.{member.Name} is not supported.");
    }

    internal static DirectoryException NotSupported_Member(MemberExpression expression)
    {
        // Reports the member the expression accesses through the MemberInfo overload.
        return NotSupported_Member(expression.Member);
    }

    internal static DirectoryException DirectoryFunction_Unknown(MethodInfo method)
    {
        // nameof keeps the class name in the message in step with the type; the method name
        // appears in quotes.
        return new DirectoryException($"Unknown {nameof(DirectoryFunctions)} method: \"{method.Name}\".");
    }

    internal static DirectoryException DirectoryFunction_Invalid_Number_Of_Arguments(MethodInfo method)
    {
        return new DirectoryException(
            $"Invalid number of arguments of method {nameof(DirectoryFunctions)}.{method.Name}."
        );
    }

    internal static DirectoryException Method_Does_Not_Return_A_Valid_Value(MethodInfo method)
    {
        // Interpolating DeclaringType uses Type.ToString, which for a generic type gives the
        // backtick form with its type arguments rather than FullName.
        return new DirectoryException(
            $"The method \"{method.DeclaringType}.{method.Name}\" does not return a valid value."
        );
    }

    internal static DirectoryException MethodOnlyForQueries(MethodBase? method)
    {
        // Accepts a null method, in which case both names render as empty text.
        return new DirectoryException($"The method {method?.DeclaringType?.FullName}.{method?.Name} can only be used in queries.");
    }

    // directory entry exceptions

    internal static InvalidOperationException DirectoryPathMissing()
    {
        return new InvalidOperationException("The Active Directory path is not specified.");
    }

    internal static InvalidOperationException EntityNameMissing()
    {
        return new InvalidOperationException("The name of the Active Directory entity is not specified.");
    }

    internal static InvalidOperationException AdsiNotInstalled()
    {
        return new InvalidOperationException("Active Directory Client is not installed on this computer.");
    }

    internal static InvalidOperationException CannotInsertExistingEntity()
    {
        return new InvalidOperationException("An entity that already exists cannot be inserted.");
    }

    internal static InvalidOperationException EmptyRequiredMember(DirectoryMetaMember member)
    {
        // Names the member as its entity type's full name followed by MemberName, the same form
        // the mapping messages use.
        return new InvalidOperationException(
            $"The required member \"{member.MetaType.Type.FullName}.{member.MemberName}\" cannot be empty."
        );
    }

    internal static InvalidOperationException MethodOfSpecificTypeExpected(Type type, MethodInfo method)
    {
        return new InvalidOperationException(
            $"The method \"{method.Name}\" is not a member of type \"{type.FullName}\"."
        );
    }

    internal static InvalidOperationException ObjectTrackingRequired()
    {
        return new InvalidOperationException("Object tracking has to be enabled for the current operation.");
    }

    internal static InvalidOperationException QueryableTypeNotCompatibleToExpressionType(Type queryableType,
        Type expressionType)
    {
        return new InvalidOperationException(
            $"The queryable type \"{queryableType.FullName}\" is not compatible to the expression type \"{expressionType.FullName}\"."
        );
    }

    internal static NotSupportedException InvalidAccessorType(DirectoryMetaMember member, Type accessorType)
    {
        // ConverterFactory.Create throws this for a member type with no converter when the caller
        // supplies no more specific exception.
        return new NotSupportedException(
            $"The accessor type \"{accessorType.FullName}\" of the property \"{member.MetaType.Type.FullName}.{member.MemberName}\" is not supported."
        );
    }

    internal static NotSupportedException InvalidBinaryOperator(string op)
    {
        return new NotSupportedException($"The binary operator \"{op}\" is not supported.");
    }

    internal static NotSupportedException InvalidBinaryOperation(string op, Type operandType)
    {
        return new NotSupportedException(
            $"The binary operation \"{op}\" does not support operands of type \"{operandType.FullName}\"."
        );
    }

    internal static NotSupportedException InvalidConstantValue(object? value)
    {
        // A null constant renders as "<null>" with type "?", so the message stays readable.
        return new NotSupportedException(
            $"The constant value \"{value ?? "<null>"}\" of type \"{value?.GetType().FullName ?? "?"}\" is not supported."
        );
    }

    internal static NotSupportedException InvalidMember(MemberInfo member)
    {
        return new NotSupportedException(
            $"The member \"{member.DeclaringType}.{member.Name}\" is not supported."
        );
    }

    internal static NotSupportedException InvalidMethod(MethodInfo method)
    {
        // Interpolating the MethodInfo prints its signature, including return and parameter types,
        // not only its name.
        return new NotSupportedException(
            $"The method \"{method}\" of class \"{method.DeclaringType?.FullName ?? "?"}\" is not supported."
        );
    }

    internal static NotSupportedException InvalidMethodArguments(MethodInfo method)
    {
        return new NotSupportedException(
            $"At least one of the arguments of the method \"{method}\" of class \"{method.DeclaringType?.FullName ?? "?"}\" is invalid."
        );
    }

    internal static NotSupportedException InvalidQueryExpression()
    {
        return new NotSupportedException("The query expression is not supported.");
    }

    internal static NotSupportedException InvalidUnaryOperator(string op)
    {
        return new NotSupportedException($"The unary operator \"{op}\" is not supported.");
    }

    internal static NotSupportedException InvalidUnaryOperation(string op, Type operandType)
    {
        return new NotSupportedException(
            $"The unary operation \"{op}\" does not support operands of type \"{operandType.FullName}\"."
        );
    }

    internal static NotSupportedException InvalidMemberType(DirectoryMetaMember member, Type elementType)
    {
        return new NotSupportedException(
            $"The type of the member \"{member.MetaType.Type.FullName}.{member.MemberName}\" is not supported: \"{elementType.FullName}\""
        );
    }

    internal static NotSupportedException InvalidNullableType(DirectoryMetaMember member, Type elementType)
    {
        // ConverterFactory uses this when the T of a T? member has no converter; elementType is
        // that T.
        return new NotSupportedException(
            $"The underlying type of the nullable member \"{member.MetaType.Type.FullName}.{member.MemberName}\" is not supported: \"{elementType.FullName}\""
        );
    }

    internal static NotSupportedException InvalidEnumType(DirectoryMetaMember member, Type elementType)
    {
        // ConverterFactory uses this when an enum's underlying integral type has no converter.
        return new NotSupportedException(
            $"The underlying type of the enumeration member \"{member.MetaType.Type.FullName}.{member.MemberName}\" is not supported: \"{elementType.FullName}\""
        );
    }

    internal static NotSupportedException InvalidArrayElementType(DirectoryMetaMember member, Type elementType)
    {
        return new NotSupportedException(
            $"The element type of the array member\"{member.MetaType.Type.FullName}.{member.MemberName}\" is not supported: \"{elementType.FullName}\""
        );
    }

    internal static NotSupportedException InvalidCollectionElementType(DirectoryMetaMember member, Type elementType)
    {
        return new NotSupportedException(
            $"The element type of the collection member\"{member.MetaType.Type.FullName}.{member.MemberName}\" is not supported: \"{elementType.FullName}\""
        );
    }

    internal static NotSupportedException SubqueriesNotSupported()
    {
        return new NotSupportedException("Subqueries are not supported.");
    }

    // mapping exceptions

    internal static MappingException CannotConvertToDirectoryPropertyValue(DirectoryMetaMember member,
        ActiveDirectorySyntax syntax)
    {
        // syntax is an ActiveDirectorySyntax value, so the message shows its member name, such as
        // CaseIgnoreString.
        return new MappingException(
            $"The value of the property \"{member.MetaType.Type.FullName}.{member.MemberName}\" cannot be converted to a value of the Active Directory syntax \"{syntax}\"."
        );
    }

    internal static MappingException CannotConvertToEntityMemberValue(DirectoryMetaMember member, Type sourceType)
    {
        // The converters raise this when a directory value's runtime type cannot become the member
        // type; sourceType is that runtime type.
        return new MappingException(
            $"The value of the property \"{member.MetaType.Type.FullName}.{member.MemberName}\" cannot be converted from the type \"{sourceType.FullName}\"."
        );
    }

    internal static MappingException SchemaClassNotFound(Type entityType, string schemaClassName)
    {
        return new MappingException(
            $"The schema class \"{schemaClassName}\" that is mapped to the entity type \"{entityType.FullName}\" does not exist."
        );
    }

    internal static MappingException SchemaPropertyNotFound(Type type, MemberInfo member, string schemaClassName,
        string schemaPropertyName)
    {
        return new MappingException(
            $"The schema property \"{schemaPropertyName}\" that is mapped to the entity property \"{type.FullName}.{member.Name}\" " +
            $"does not exist in the schema class \"{schemaClassName}\" that is mapped to the entity type \"{type.FullName}\"."
        );
    }

    internal static MappingException UnmappedClassMember(MemberInfo member)
    {
        // A member without a declaring type shows "?" before its name.
        return new MappingException($"The class member \"{member.DeclaringType?.FullName ?? "?"}.{member.Name}\" is not mapped.");
    }

    internal static MappingException UnmappedType(Type type)
    {
        return new MappingException($"The type \"{type.FullName}\" is not mapped.");
    }
}
