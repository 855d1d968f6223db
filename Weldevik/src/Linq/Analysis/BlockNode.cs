/*
 * Mirrors a BlockExpression as an analysis node. The constructor copies the variable and
 * expression sequences into arrays and registers both as children, variables first. Format writes
 * one declaration line per variable, then one line per expression, each ending in "; ".
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class BlockNode:ExpressionNode
{
    private readonly ParameterNode[] _variables;
    private readonly ExpressionNode[] _expressions;

    public BlockNode(
        BlockExpression blockExpression,
        IEnumerable<ParameterNode> variables,
        IEnumerable<ExpressionNode> expressions)
        :base(blockExpression)
    {
        _variables=variables.ToArray();
        _expressions=expressions.ToArray();
        AddChildren(_variables);
        AddChildren(_expressions);
    }

    public ParameterNode[] Variables=>_variables;
    public ExpressionNode[] Expressions=>_expressions;

    protected override void Format(ExpressionFormatInfo info)
    {
        foreach(var variable in _variables)
        {
            // A variable with no name falls back to "@param" plus its Id, so a nameless variable
            // with Id 3 prints as "@param3".
            info.Value(variable.Type)
                .Text(" ")
                .Text(variable.Name??"@param"+variable.Id)
                .Text("; ")
                .NewLine();
        }

        foreach(var expression in _expressions)
        {
            info.Value(expression)
                .Text("; ")
                .NewLine();
        }
    }
}
