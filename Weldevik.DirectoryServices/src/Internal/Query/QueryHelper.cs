/*
 * Searches an expression tree recursively for the first member that the meta type maps to a
 * directory attribute, and returns null when none is found. It goes through lambdas, unary nodes
 * such as quotes and conversions, both sides of binary nodes, and the target and arguments of
 * method calls. The search stops at the first match.
 */
using System.Linq.Expressions;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.Query;

/// <summary>
///     Class providing helper methods to process query expressions
/// </summary>
internal static class QueryHelper
{
    /// <summary>
    /// Lazy: expressions after the first match are not examined, and an empty sequence gives null.
    /// </summary>
    internal static DirectoryMetaMember? GetMetaMember(DirectoryMetaType metaType,
        IEnumerable<Expression> expressions)
    {
        return expressions.Select(expression => GetMetaMember(metaType, expression))
            .FirstOrDefault(dataMember => dataMember != null);
    }

    internal static DirectoryMetaMember? GetMetaMember(DirectoryMetaType metaType, Expression? expression)
    {
        DirectoryMetaMember? dataMember;

        switch (expression)
        {
            // Only the outermost member is looked up; its inner expression is not searched, so
            // x.Manager.Name resolves through Name alone.
            case MemberExpression memberExpression:
                dataMember = metaType.GetMember(memberExpression.Member);
                break;
            case LambdaExpression lambdaExpression:
                dataMember = GetMetaMember(metaType, lambdaExpression.Body);
                break;
            case UnaryExpression unaryExpression:
                dataMember = GetMetaMember(metaType, unaryExpression.Operand);
                break;
            case BinaryExpression binaryExpression:
                // The left side wins. In x.Name == x.Mail, Name is returned even if Mail is also
                // mapped.
                dataMember = GetMetaMember(metaType, binaryExpression.Left) ??
                             GetMetaMember(metaType, binaryExpression.Right);
                break;
            // For static calls Object is null and falls to the default case, so only the arguments
            // are searched. For x => x.Name.ToUpper() the instance target yields Name.
            case MethodCallExpression methodCallExpression:
                dataMember = GetMetaMember(metaType, methodCallExpression.Object) ??
                             GetMetaMember(metaType, methodCallExpression.Arguments);
                break;
            default:
                dataMember = null;
                break;
        }

        return dataMember;
    }
}
