/*
 * Represents an object initializer: a new-expression node followed by member bindings. The
 * constructor registers the expressions inside every binding as children, walking nested member
 * bindings recursively. Format prints the new-expression, then the bindings in a block.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;

namespace Weldevik.Linq.Analysis;

internal class MemberInitNode : ExpressionNode
{
    private readonly ExpressionNode _newExpression;
    private readonly MemberBindingInfo[] _bindings;

    public MemberInitNode(
        MemberInitExpression memberInitExpression,
        ExpressionNode newExpression,
        IEnumerable<MemberBindingInfo> bindings)
        : base(memberInitExpression)
    {
        _newExpression = newExpression;
        // A null bindings sequence becomes an empty array, so the registration loop and Format
        // have nothing to visit.
        _bindings = bindings?.ToArray() ?? [];
        foreach (MemberBindingInfo memberBinding in _bindings)
        {
            AddChild(memberBinding);
        }
    }

    public ExpressionNode NewExpression => _newExpression;
    public MemberBindingInfo[] Bindings => _bindings;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Value(_newExpression).BeginBlock();

        for (var i = 0; i < _bindings.Length; i++)
        {
            // The separator goes before every binding except the first, so two bindings print as
            // first, comma, line break, second, with no trailing comma.
            if (i > 0)
            {
                info.Text(", ").NewLine();
            }

            info.Indent().Value(_bindings[i]);
        }

        info.EndBlock();
    }

    /// <summary>
    /// Registers the expressions a binding holds: the assigned value, the arguments of each list
    /// initializer, or, for a nested member binding, its own bindings by recursion. Any other
    /// binding kind adds nothing.
    /// </summary>
    private void AddChild(MemberBindingInfo memberBinding)
    {
        switch (memberBinding)
        {
            case MemberAssignmentInfo assignmentBinding:
                AddChildren(assignmentBinding.AssignmentExpression);
                break;

            case MemberListBindingInfo listBinding:
                foreach (ElementInitInfo initializer in listBinding.Initializers)
                {
                    AddChildren(initializer.Arguments);
                }

                break;

            case MemberMemberBindingInfo memberMemberBinding:
                foreach (MemberBindingInfo childBinding in memberMemberBinding.Bindings)
                {
                    AddChild(childBinding);
                }

                break;
        }
    }
}
