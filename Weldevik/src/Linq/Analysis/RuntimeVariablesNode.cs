/*
 * Represents a set of runtime variables, keeping them as parameter nodes that are registered as
 * children. They print comma-separated in parentheses, and a null sequence becomes an empty array.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;

namespace Weldevik.Linq.Analysis;

internal class RuntimeVariablesNode : ExpressionNode
{
    private readonly ParameterNode[] _variables;

    public RuntimeVariablesNode(
        RuntimeVariablesExpression runtimeVariablesExpression,
        IEnumerable<ParameterNode> variables)
        : base(runtimeVariablesExpression)
    {
        _variables = variables?.ToArray() ?? [];
        AddChildren(_variables);
    }

    public ParameterNode[] Variables => _variables;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text("(").List(_variables, ", ").Text(")");
    }
}
