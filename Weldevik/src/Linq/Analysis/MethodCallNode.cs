/*
 * Represents a general method call. It keeps the method, the instance node (null for a static
 * method), the argument nodes and, for a generic method, its type arguments. The instance and then
 * the arguments are registered as children, and formatting is handed entirely to the formatter's
 * method-call helper.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System;
using System.Linq;

namespace Weldevik.Linq.Analysis;

internal class MethodCallNode : ExpressionNode
{
    private readonly MethodInfo _method;
    private readonly ExpressionNode _instance;
    private readonly ExpressionNode[] _arguments;
    private readonly Type[] _genericTypeArguments;

    public MethodCallNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode instance,
        IEnumerable<ExpressionNode> arguments)
        : base(methodCallExpression)
    {
        _method = methodCallExpression.Method;
        _instance = instance;
        _arguments = arguments.ToArray();
        // A non-generic method gets an empty array, so GenericTypeArguments is never null.
        _genericTypeArguments = _method.IsGenericMethod
            ? _method.GetGenericArguments()
            : [];

        AddChildren(_instance);
        AddChildren(_arguments);
    }

    public MethodInfo Method => _method;
    public ExpressionNode Instance => _instance;
    public ExpressionNode[] Arguments => _arguments;
    public Type[] GenericTypeArguments => _genericTypeArguments;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.MethodCall(_method, _instance, _arguments);
    }
}
