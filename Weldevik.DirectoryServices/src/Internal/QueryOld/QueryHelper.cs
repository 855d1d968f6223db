/*
 * Finds the first mapped directory member an expression refers to. The search is depth first
 * through lambdas and unary operands, then the left side of a binary operator before its right,
 * then a call's target before its arguments. Any other node yields null.
 */
using Weldevik.Directoryservices.Internal.Metadata;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Weldevik.DirectoryServices.Internal.QueryOld
{
    internal static class QueryHelper
    {
        internal static DirectoryMetaMember GetMetaMember(DirectoryMetaType metaType, IEnumerable<Expression> expressions)
        {
            return expressions.Select(expression => GetMetaMember(metaType, expression))
                .FirstOrDefault(dataMember => dataMember != null);
        }

        internal static DirectoryMetaMember GetMetaMember(DirectoryMetaType metaType, Expression expression)
        {
            switch (expression)
            {
                case MemberExpression memberExpression:
                    // A member read is matched as it stands, without looking at its inner
                    // expression, so in x.Manager.Name only Name is looked up.
                    return metaType.GetMember(memberExpression.Member);
                case LambdaExpression lambdaExpression:
                    return GetMetaMember(metaType, lambdaExpression.Body);
                case UnaryExpression unaryExpression:
                    return GetMetaMember(metaType, unaryExpression.Operand);
                case BinaryExpression binaryExpression:
                    return GetMetaMember(metaType, binaryExpression.Left) ?? GetMetaMember(metaType, binaryExpression.Right);
                case MethodCallExpression methodCallExpression:
                    // A static call has a null Object, which falls to the default case and returns
                    // null before the arguments are searched.
                    return GetMetaMember(metaType, methodCallExpression.Object) ?? GetMetaMember(metaType, methodCallExpression.Arguments);
                default:
                    return null;
            }
        }
    }
}
