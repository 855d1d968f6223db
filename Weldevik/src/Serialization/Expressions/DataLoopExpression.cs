/*
 * Serializes a loop expression, meaning its body plus the optional break and continue labels, and
 * rebuilds it with Expression.Loop. The body arrives already converted, while the labels are
 * wrapped here from the source loop.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataLoopExpression : DataExpression
    {
        [DataMember(Name = "Body")]
        private DataExpression _body;
        [DataMember(Name = "BreakLabel")]
        private DataLabelTarget _breakLabel;
        [DataMember(Name = "ContinueLabel")]
        private DataLabelTarget _continueLabel;

        public DataLoopExpression(LoopExpression loopExpression, DataExpression body)
            : base(loopExpression)
        {
            _body = body;
            // Labels are wrapped only when present, so a loop without a break or continue label
            // keeps null here and passes null back to Expression.Loop.
            _breakLabel = loopExpression.BreakLabel != null ? new DataLabelTarget(loopExpression.BreakLabel) : null;
            _continueLabel = loopExpression.ContinueLabel != null ? new DataLabelTarget(loopExpression.ContinueLabel) : null;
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
            var breakLabel = _breakLabel?.GetSystemInstance<LabelTarget>(container);
            var continueLabel = _continueLabel?.GetSystemInstance<LabelTarget>(container);
            // LabelTarget is matched by reference, so jumps in the body reach this loop only if
            // the container resolves them to the same label objects.
            return Expression.Loop(body, breakLabel, continueLabel);
        }
    }
}
