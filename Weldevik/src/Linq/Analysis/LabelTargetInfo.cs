/*
 * Snapshots a LabelTarget's value type and name. GotoNode, LabelNode and LoopNode each build their
 * own instance from the target they hold.
 */
using System;
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;
internal class LabelTargetInfo(
    LabelTarget labelTarget)
    :ExpressionObject
{
    private readonly Type? _type=labelTarget.Type;
    private readonly string? _name=labelTarget.Name;

    public Type? ValueType=>_type;
    public string? Name=>_name;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text(!string.IsNullOrEmpty(_name)?_name:"@label"+Id);
    }
}
