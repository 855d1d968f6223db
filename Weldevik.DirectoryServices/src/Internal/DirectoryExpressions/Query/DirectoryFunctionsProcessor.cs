/*
 * Translates calls to the BitwiseAnd and BitwiseOr directory functions into bitwise directory
 * nodes and pushes them on the visitor's stack; any other method name is rejected. Both
 * translations accept only a call with two integral operands, one a mapped member and the other a
 * constant. They always place the member on the left, so the shape of the resulting node does not
 * depend on argument order.
 */
using System;
using System.Linq.Expressions;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Utils;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions.Query
{
    internal class DirectoryFunctionsProcessor<TEntity, TResult> : BasePredicateProcessor<TEntity, TResult>
    {
        public DirectoryFunctionsProcessor(DirectoryExpressionVisitor<TEntity, TResult> visitor) : base(visitor)
        {
        }

        /// <summary>
        /// Returns the original call node; the translated result travels on the stack instead.
        /// </summary>
        public Expression Execute(MethodCallExpression node)
        {
            switch (node.Method.Name)
            {
                case "BitwiseAnd":
                    Push(BitwiseAnd(node));

                    return node;

                case "BitwiseOr":
                    Push(BitwiseOr(node));

                    return node;

                default:
                    throw Errors.DirectoryFunction_Unknown(node.Method);
            }
        }

        private DirectoryExpression BitwiseAnd(MethodCallExpression node)
        {
            var type = node.Type;
            var method = node.Method;
            var arguments = node.Arguments;

            if (arguments.Count == 2)
            {
                var left = VisitAndPop(arguments[0]);
                var right = VisitAndPop(arguments[1]);

                // Stops on a visit that left no usable node.
                if (left == null || right == null)
                {
                    throw new InvalidOperationException();
                }

                // Both sides must be integral and exactly one must be a member; two members or two
                // constants fall through to the error below.
                if (left.ExpressionType.IsIntegral() && right.ExpressionType.IsIntegral())
                {
                    if (left is DirectoryMetaMemberExpression && right is DirectoryConstantExpression)
                    {
                        return DirectoryExpression.MakeBitwiseAnd(QueryContext, type, left, right);
                    }

                    // A constant on the left is swapped, so BitwiseAnd(4, x.Flags) becomes a node
                    // with the Flags member on the left and 4 on the right.
                    if (left is DirectoryConstantExpression && right is DirectoryMetaMemberExpression)
                    {
                        return DirectoryExpression.MakeBitwiseAnd(QueryContext, type, right, left);
                    }
                }
            }

            throw Errors.DirectoryFunction_Invalid_Number_Of_Arguments(method);
        }

        private DirectoryExpression BitwiseOr(MethodCallExpression node)
        {
            var type = node.Type;
            var method = node.Method;
            var arguments = node.Arguments;

            if (arguments.Count == 2)
            {
                var left = VisitAndPop(arguments[0]);
                var right = VisitAndPop(arguments[1]);

                if (left == null || right == null)
                {
                    throw new InvalidOperationException();
                }

                // Same checks and swap as BitwiseAnd, producing a BitwiseOr node typed by the
                // call's return type.
                if (left.ExpressionType.IsIntegral() && right.ExpressionType.IsIntegral())
                {
                    if (left is DirectoryMetaMemberExpression && right is DirectoryConstantExpression)
                    {
                        return DirectoryExpression.MakeBitwiseOr(QueryContext, type, left, right);
                    }

                    if (left is DirectoryConstantExpression && right is DirectoryMetaMemberExpression)
                    {
                        return DirectoryExpression.MakeBitwiseOr(QueryContext, type, right, left);
                    }
                }
            }

            throw Errors.DirectoryFunction_Invalid_Number_Of_Arguments(method);
        }
    }
}
