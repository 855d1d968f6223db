/*
 * Represents a switch expression with its tested value, an optional default body, an optional
 * comparison method and the cases. The constructor registers these nodes as children, including
 * each case's body and test values. Format prints the switch header and then a block of the cases
 * separated by line breaks.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Linq;

namespace Weldevik.Linq.Analysis;

internal class SwitchNode : ExpressionNode
{
    private readonly ExpressionNode _switchValue;
    private readonly ExpressionNode? _defaultBody;
    private readonly MethodInfo? _comparison;
    private readonly SwitchCaseInfo[] _cases;

    public SwitchNode(
        SwitchExpression switchExpression,
        ExpressionNode switchValue,
        ExpressionNode? defaultBody,
        IEnumerable<SwitchCaseInfo> cases)
        : base(switchExpression)
    {
        _switchValue = switchValue;
        _defaultBody = defaultBody;
        _comparison = switchExpression.Comparison;
        _cases = cases.ToArray();

        // The default body may be null; the null-forgiving operator only silences the nullable
        // warning and passes the value on unchanged.
        AddChildren(_switchValue, _defaultBody!);
        foreach (SwitchCaseInfo @case in _cases)
        {
            AddChildren(@case.Body);
            AddChildren(@case.TestValues);
        }
    }

    public ExpressionNode SwitchValue => _switchValue;
    public ExpressionNode? DefaultBody => _defaultBody;
    public MethodInfo? Comparison => _comparison;
    public SwitchCaseInfo[] Cases => _cases;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text("switch (").Value(_switchValue).Text(")");

        info.BeginBlock();
        // Cases print in stored order, each formatting its own labels and body, with a line break
        // between one case and the next.
        for (var i = 0; i < _cases.Length; i++)
        {
            if (i > 0)
            {
                info.NewLine();
            }

            info.Value(_cases[i]);
        }

        info.EndBlock();
    }
}
