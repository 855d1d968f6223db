/*
 * Stores a LoopExpression's converted body and its optional break and continue labels, and
 * rebuilds the loop with Expression.Loop. Labels are stored as DataLabelTarget and turned back
 * into LabelTarget through the container. A break inside the body and the loop's own break label
 * must end up as one LabelTarget instance for the jump to bind.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataLoopExpression : DataExpression
    {
        [DataMember(Name = nameof(Body))] private DataExpression _body;
        [DataMember(Name = nameof(BreakLabel))] private DataLabelTarget _breakLabel;
        [DataMember(Name = nameof(ContinueLabel))] private DataLabelTarget _continueLabel;

        public DataLoopExpression(LoopExpression loopExpression, DataExpression body, DataLabelTarget breakLabel, DataLabelTarget continueLabel) : base(loopExpression)
        {
            _body = body;
            _breakLabel = breakLabel;
            _continueLabel = continueLabel;
        }

        internal DataLoopExpression()
        {
        }

        public DataExpression Body => _body;

        public DataLabelTarget BreakLabel => _breakLabel;

        public DataLabelTarget ContinueLabel => _continueLabel;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            var body = _body?.GetSystemExpression(container);
            // Either label may be null, as in a loop with no break or continue, and the null goes
            // straight to Expression.Loop.
            var breakLabel = _breakLabel?.GetSystemInstance<LabelTarget>(container);
            var continueLabel = _continueLabel?.GetSystemInstance<LabelTarget>(container);
            // Expression.Loop requires a void continue label; the break label's type becomes the
            // loop's type.
            return Expression.Loop(body, breakLabel, continueLabel);
        }
    }
}
