/*
 * Serializes a try expression as its converted body, its optional finally and fault blocks, and
 * its catch handlers. It rebuilds the try with Expression.MakeTry. Handlers are DataCatchBlock
 * objects turned back into CatchBlock through the container in their stored order, which matters
 * because the first matching handler runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataTryExpression : DataExpression
    {
        [DataMember(Name = nameof(Body))] private DataExpression _body;
        [DataMember(Name = nameof(Finally))] private DataExpression _finally;
        [DataMember(Name = nameof(Fault))] private DataExpression _fault;
        [DataMember(Name = nameof(Handlers))] private DataCatchBlock[] _handlers;

        public DataTryExpression(TryExpression tryExpression, DataExpression body, DataExpression final, DataExpression fault,
            IEnumerable<DataCatchBlock> handlers) : base(tryExpression)
        {
            _body = body;
            _finally = final;
            _fault = fault;
            // A null handler sequence throws here; an empty one is kept, and the rules checked at
            // rebuild decide whether that is valid.
            _handlers = handlers.ToArray();
        }

        internal DataTryExpression()
        {
        }

        public DataExpression Body => _body;

        public DataExpression Finally => _finally;

        public DataExpression Fault => _fault;

        public DataCatchBlock[] Handlers => _handlers;

        /// <summary>
        /// ExpressionType is passed so a try typed void keeps bodies and handlers of other types.
        /// </summary>
        protected override object CreateInstance(DataExpressionContainer container)
        {
            var body = _body?.GetSystemExpression(container);
            var final = _finally?.GetSystemExpression(container);
            var fault = _fault?.GetSystemExpression(container);
            var handlers = _handlers?.Select(x => x.GetSystemInstance<CatchBlock>(container)).ToArray();
            // MakeTry throws when a fault block is combined with a finally block or with handlers,
            // and when the try has no handler, finally or fault at all.
            return Expression.MakeTry(ExpressionType, body, final, fault, handlers);
        }
    }
}
