/*
 * Rewrites an expression tree by folding parts that need no parameters into ConstantExpressions,
 * with each rewrite switched on by flags passed to the constructor. Binary and unary nodes fold
 * when their visited operands are constants. Member accesses and method calls compile as
 * parameterless lambdas when no parameter is found inside. Default expressions can become
 * constants. Where no rule applies, the base ExpressionVisitor handles the node.
 */
using System;
using System.Linq.Expressions;

namespace Weldevik.Linq;

#pragma warning disable IL2026 // Suppress ExpressionVisitor trim warnings

internal class OptimizingExpressionVisitor:ExpressionVisitor
{
    private readonly ExpressionOptimizations _optimizations;

    public OptimizingExpressionVisitor(ExpressionOptimizations optimizations)
    {
        _optimizations=optimizations;
    }

    protected override Expression VisitBinary(BinaryExpression node)
    {
        if(_optimizations.HasFlag(ExpressionOptimizations.EvaluateConstant))
        {
            var left=Visit(node.Left);
            var right=Visit(node.Right);

            // For example, 2 + 3 has both operands constant after visiting, so it is rebuilt with
            // the same operator and compiled to the constant 5. For x + 3 the base visitor handles
            // the node instead.
            if(left.NodeType==ExpressionType.Constant&&right.NodeType==ExpressionType.Constant)
            {
                return EvaluateToExpression(
                    Expression.MakeBinary(node.NodeType, left, right));
            }
        }

        return base.VisitBinary(node);
    }

    protected override Expression VisitDefault(DefaultExpression node)
    {
        if(_optimizations.HasFlag(ExpressionOptimizations.ConvertDefaultToConstant))
        {
            return Expression.Constant(node.Type.GetDefaultValue(), node.Type);
        }

        return base.VisitDefault(node);
    }

    protected override Expression VisitMember(MemberExpression node)
    {
        // A closure read such as value(closure).count has a Constant target, and
        // value(closure).a.b has a MemberAccess target. Both are evaluated once here, freezing
        // their current value. A chain rooted at a parameter yields null and falls through, as do
        // static members, whose Expression is null.
        if(_optimizations.HasFlag(ExpressionOptimizations.EvaluateConstant)
            &&node.Expression!=null
            &&(node.Expression.NodeType==ExpressionType.Constant
                ||node.Expression.NodeType==ExpressionType.MemberAccess))
        {
            var constant=EvaluateConstant(node);
            if(constant!=null)
            {
                return constant;
            }
        }

        return base.VisitMember(node);
    }

    protected override Expression VisitMethodCall(MethodCallExpression node)
    {
        if(_optimizations.HasFlag(ExpressionOptimizations.EvaluateConstant))
        {
            // Instance calls on a constant and static calls are both tried. A null result, caused
            // by a parameter in the arguments or by an exception, falls back to the base visitor.
            if(node.Object is ConstantExpression)
            {
                var constant=EvaluateConstant(node);
                if(constant!=null)
                {
                    return constant;
                }
            }

            if(node.Object==null)
            {
                var constant=EvaluateConstant(node);
                if(constant!=null)
                {
                    return constant;
                }
            }
        }

        return base.VisitMethodCall(node);
    }

    protected override Expression VisitUnary(UnaryExpression node)
    {
        if(_optimizations.HasFlag(ExpressionOptimizations.EvaluateConstant))
        {
            var operand=Visit(node.Operand);
            if(operand.NodeType==ExpressionType.Constant)
            {
                // Passing node.Type keeps the target type of a conversion, so Convert(5, long)
                // folds to a constant 5 of type long.
                return EvaluateToExpression(
                    Expression.MakeUnary(node.NodeType, operand, node.Type));
            }
        }

        return base.VisitUnary(node);
    }

    private static ConstantExpression EvaluateToExpression(Expression expression)
    {
        if(expression.NodeType==ExpressionType.Constant)
        {
            return (ConstantExpression)expression;
        }

        // Exceptions thrown during evaluation propagate to the caller.
        return Expression.Constant(
            Expression.Lambda(expression).Compile().DynamicInvoke(), expression.Type);
    }

    private static bool HasParameters(Expression expression)
    {
        var analyzer=new ExpressionParameterAnalyzer();
        analyzer.Visit(expression);
        return analyzer.ParameterFound;
    }

    /// <summary>
    /// Unlike EvaluateToExpression, this swallows any exception from compiling or invoking and
    /// returns null, so the caller keeps the original node.
    /// </summary>
    private static ConstantExpression? EvaluateConstant(Expression? node)
    {
        if(node==null)
        {
            return null;
        }

        if(node is ConstantExpression constant)
        {
            return constant;
        }

        // Any ParameterExpression anywhere in the subtree counts, including the parameters of
        // nested lambdas, so such subtrees are never compiled.
        if(HasParameters(node))
        {
            return null;
        }

        try
        {
            return Expression.Constant(
                Expression.Lambda(node).Compile().DynamicInvoke(),
                node.Type);
        }
        catch(Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// ParameterFound starts false and becomes true at the first parameter visited. HasParameters
    /// creates a new analyzer for each call, so the flag never carries over between checks.
    /// </summary>
    private class ExpressionParameterAnalyzer:ExpressionVisitor
    {
        public bool ParameterFound;

        protected override Expression VisitParameter(ParameterExpression node)
        {
            ParameterFound=true;
            return base.VisitParameter(node);
        }
    }
}
