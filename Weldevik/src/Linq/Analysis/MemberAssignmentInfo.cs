/*
 * Represents a member binding that assigns a value, as in a member initializer. It renders as
 * "Member = value", using the member from the MemberBindingInfo base and the value node.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class MemberAssignmentInfo:MemberBindingInfo
{
    private readonly ExpressionNode _assignmentExpression;

    public MemberAssignmentInfo(
        MemberAssignment memberAssignment,
        ExpressionNode assignmentExpression)
        :base(memberAssignment)
    {
        _assignmentExpression=assignmentExpression;
    }
    
    public ExpressionNode AssignmentExpression=>_assignmentExpression;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Value(Member).Text(" = ").Value(_assignmentExpression);
    }
}
