/*
 * Describes one case of a switch. Each test value prints as its own case label line, then the body
 * prints on the next line one level deeper, ending with a semicolon.
 */
using System.Collections.Generic;
using System.Linq;

namespace Weldevik.Linq.Analysis;

internal class SwitchCaseInfo(
    ExpressionNode body,
    IEnumerable<ExpressionNode> testValues)
    : ExpressionObject
{
    private readonly ExpressionNode _body = body;
    private readonly ExpressionNode[] _testValues = testValues.ToArray();

    public ExpressionNode Body => _body;
    public ExpressionNode[] TestValues => _testValues;

    protected override void Format(ExpressionFormatInfo info)
    {
        for (var i = 0; i < _testValues.Length; i++)
        {
            // Labels after the first start on a new line, so several test values stack above one
            // shared body.
            if (i > 0)
            {
                info.NewLine();
            }

            info.Indent().Text("case ").Value(_testValues[i]).Text(":");
        }

        info.NewLine().IncreaseLevel().Indent().Value(_body).Text(";").DecreaseLevel();
    }
}
