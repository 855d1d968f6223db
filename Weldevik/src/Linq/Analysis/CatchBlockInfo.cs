/*
 * Captures one catch clause of a try expression: its exception type, optional variable, body and
 * filter nodes. It renders as "catch (Type variable)" followed by the body inside an indented
 * block.
 */
using System;

namespace Weldevik.Linq.Analysis;

internal class CatchBlockInfo(
    Type type,
    ParameterNode variable,
    ExpressionNode body,
    ExpressionNode filter)
    :ExpressionObject
{
    private readonly Type _test=type;
    private readonly ParameterNode _variable=variable;
    private readonly ExpressionNode _body=body;
    private readonly ExpressionNode _filter=filter;

    public Type Test=>_test;
    public ParameterNode Variable=>_variable;
    public ExpressionNode Body=>_body;
    public ExpressionNode Filter=>_filter;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text("catch (").Value(_test);
        
        // A catch with no variable prints just "catch (Type)".
        if(_variable!=null)
        {
            info.Text(" ").Value(_variable);
        }
        
        info.Text(")");
        info.BeginBlock().Indent().Value(_body);
        info.EndBlock();
    }
}
