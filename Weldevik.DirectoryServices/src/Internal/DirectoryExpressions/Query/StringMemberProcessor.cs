/*
 * Translates string method calls on a mapped member into equality nodes, turning prefix, suffix
 * and substring tests into wildcard patterns; member accesses such as Length are always rejected.
 */
using System;
using System.Linq.Expressions;
using Weldevik.DirectoryServices.Internal.Diagnostics;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions.Query
{
    internal class StringMemberProcessor<TEntity, TResult> : BasePredicateProcessor<TEntity, TResult>
    {
        public StringMemberProcessor(DirectoryExpressionVisitor<TEntity, TResult> visitor) : base(visitor)
        {
        }

        public Expression Execute(MemberExpression node)
        {
            throw Errors.NotSupported_Member(node);
        }

        public Expression Execute(MethodCallExpression node)
        {
            var method = node.Method;
            var arguments = node.Arguments;

            // Visits the call's object and expects a member node on top of the stack.
            Visit(node.Object);

            // Anything other than a member on the receiver side, such as a constant string, stops
            // with InvalidOperationException rather than NotSupported.
            if (Pop() is not DirectoryMetaMemberExpression left)
            {
                throw new InvalidOperationException();
            }

            // Only single-argument overloads are translated, so StartsWith with a StringComparison
            // argument falls through to NotSupported.
            if (node.Object is not null && arguments.Count == 1)
            {
                Visit(arguments[0]);

                // The argument must visit to a constant string; a second member or any other kind
                // of node falls through to NotSupported.
                if (Pop() is DirectoryConstantExpression right && right.ExpressionType == typeof(string))
                {
                    switch (method.Name)
                    {
                        case "Equals":
                            Push(DirectoryExpression.MakeEqual(QueryContext, left, right));

                            return node;

                        case "StartsWith":
                            // StartsWith("abc") compares the member to the constant's query text
                            // with * appended, giving abc*. EndsWith and Contains below prepend
                            // the * or wrap the text in it, giving *abc and *abc*.
                            Push(DirectoryExpression.MakeEqual(QueryContext, left, DirectoryExpression.MakeLiteral(QueryContext, right.ExpressionType, right.ToQueryString() + "*")));

                            return node;

                        case "EndsWith":
                            Push(DirectoryExpression.MakeEqual(QueryContext, left, DirectoryExpression.MakeLiteral(QueryContext, right.ExpressionType, "*" + right.ToQueryString())));

                            return node;

                        case "Contains":
                            Push(DirectoryExpression.MakeEqual(QueryContext, left, DirectoryExpression.MakeLiteral(QueryContext, right.ExpressionType, "*" + right.ToQueryString() + "*")));

                            return node;
                    }
                }
            }

            throw Errors.NotSupported_Method(node);
        }
    }
}
