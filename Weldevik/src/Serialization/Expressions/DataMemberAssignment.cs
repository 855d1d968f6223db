/*
 * Serializes one member assignment binding, such as the X = 1 in new P { X = 1 }, and rebuilds it
 * with Expression.Bind on the member the base class keeps.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
	[DataContract]
	internal sealed class DataMemberAssignment : DataMemberBinding
	{
		[DataMember(Name = "AssignmentExpression")]
		private DataExpression _assignmentExpression;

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
			// The assigned value is not null-checked, so it must be present.
			var expression = _assignmentExpression.GetSystemExpression(container);
			return Expression.Bind(Member, expression);
		}
	}
}
