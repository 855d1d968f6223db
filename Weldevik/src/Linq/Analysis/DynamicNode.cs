/*
 * Keeps a DynamicExpression's call-site binder, delegate type and argument nodes, and registers
 * the arguments as children. Formatting shows the delegate type and arguments but not the binder,
 * as in "[Dynamic: T(a, b)]".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Weldevik.Linq.Analysis;

internal class DynamicNode:ExpressionNode
{
    private readonly CallSiteBinder _binder;
    private readonly Type _delegateType;
    private readonly ExpressionNode[] _arguments;

    public DynamicNode(
        DynamicExpression dynamicExpression,
        IEnumerable<ExpressionNode> arguments)
        :base(dynamicExpression)
    {
        _binder=dynamicExpression.Binder;
        _delegateType=dynamicExpression.DelegateType;
        // A null argument sequence becomes an empty array, so Arguments and Format never see null.
        _arguments=arguments?.ToArray()??[];
        AddChildren(_arguments);
    }

    public CallSiteBinder Binder=>_binder;
    public Type DelegateType=>_delegateType;
    public ExpressionNode[] Arguments=>_arguments;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text("[Dynamic: ")
            .Value(_delegateType)
            .Text("(")
            .List(_arguments, ", ")
            .Text(")]");
    }
}
