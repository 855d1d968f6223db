/*
 * Represents a try expression: its body, optional finally and fault blocks, and catch handlers.
 * The constructor registers the body, both optional blocks, and each handler's body, filter and
 * variable as children. Format prints try, then each handler on its own line, then finally and
 * fault blocks only when they are present.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;

namespace Weldevik.Linq.Analysis;

internal class TryNode : ExpressionNode
{
    private readonly ExpressionNode _body;
    private readonly ExpressionNode? _finally;
    private readonly ExpressionNode? _fault;
    private readonly CatchBlockInfo[] _handlers;

    public TryNode(
        TryExpression tryExpression,
        ExpressionNode body,
        ExpressionNode? final,
        ExpressionNode? fault,
        IEnumerable<CatchBlockInfo> handlers)
        : base(tryExpression)
    {
        _body = body;
        _finally = final;
        _fault = fault;
        _handlers = handlers.ToArray();

        // The finally block, fault block, filter and variable may be null; the null-forgiving
        // operators only quiet nullable warnings and pass any nulls on as they are.
        AddChildren(_body, _finally!, _fault!);
        foreach (CatchBlockInfo handler in _handlers)
        {
            AddChildren(handler.Body, handler.Filter!, handler.Variable!);
        }
    }

    public ExpressionNode Body => _body;
    public ExpressionNode? Finally => _finally;
    public ExpressionNode? Fault => _fault;
    public CatchBlockInfo[] Handlers => _handlers;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text("try").BeginBlock().Indent().Value(_body).EndBlock();

        foreach (CatchBlockInfo handler in _handlers)
        {
            info.NewLine().Indent().Value(handler);
        }

        if (_finally is not null)
        {
            info.NewLine().Text("finally").BeginBlock().Indent().Value(_finally).EndBlock();
        }

        if (_fault is not null)
        {
            info.NewLine().Text("fault").BeginBlock().Indent().Value(_fault).EndBlock();
        }
    }
}
