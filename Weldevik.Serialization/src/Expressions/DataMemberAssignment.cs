/*
 * Serializes one member initializer of the form Member = value inside an object initializer. The
 * member comes from the DataMemberBinding base and the value is a converted child expression;
 * CreateInstance pairs them again with Expression.Bind.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataMemberAssignment : DataMemberBinding
    {
        [DataMember(Name = nameof(AssignmentExpression))] private DataExpression _assignmentExpression;

        public DataMemberAssignment(MemberAssignment memberAssignment, DataExpression assignmentExpression) : base(memberAssignment)
        {
            _assignmentExpression = assignmentExpression;
        }

        internal DataMemberAssignment()
        {
        }

        public DataExpression AssignmentExpression => _assignmentExpression;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            var expression = _assignmentExpression?.GetSystemExpression(container);
            // Expression.Bind checks that Member is a field or property whose type accepts the
            // rebuilt expression.
            return Expression.Bind(Member, expression);
        }
    }
}
