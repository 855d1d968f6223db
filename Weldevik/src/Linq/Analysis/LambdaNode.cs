/*
 * Represents a LambdaExpression, keeping its name, tail-call flag and return type alongside the
 * body and parameter nodes. These nodes become children, body first. Format prints only the
 * parameter list and the body in arrow form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class LambdaNode:ExpressionNode
{
    private readonly string? _name;
    private readonly bool _tailCall;
    private readonly Type _returnType;
    private readonly ExpressionNode _body;
    private readonly ParameterNode[] _parameters;

    public LambdaNode(
        LambdaExpression lambdaExpression,
        ExpressionNode body,
        IEnumerable<ParameterNode> parameters)
        :base(lambdaExpression)
    {
        _name=lambdaExpression.Name;
        _tailCall=lambdaExpression.TailCall;
        _returnType=lambdaExpression.ReturnType;
        _body=body;
        _parameters=parameters.ToArray();
        AddChildren(_body);
        AddChildren(_parameters);
    }

    /// <summary>
    /// IsLeaf is virtual and false here, so derived types can override it.
    /// </summary>
    public virtual bool IsLeaf=>false;

    public string? Name=>_name;
    public bool TailCall=>_tailCall;
    public Type ReturnType=>_returnType;
    public ExpressionNode Body=>_body;
    public ParameterNode[] Parameters=>_parameters;

    protected override void Format(ExpressionFormatInfo info)
    {
        // Zero parameters give "() => body", one gives "x => body", and two give "(x, y) => body".
        if(_parameters.Length!=1) // add parentheses unless there is exactly one parameter
        {
            info.Text("(");
        }

        info.List(_parameters, ", ");

        if(_parameters.Length!=1)
        {
            info.Text(")");
        }

        info.Text(" => ")
            .Value(_body);
    }
}
