using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    /// <summary>
    /// Serializable form of a TryExpression. It holds the body plus any finally, fault and catch
    /// handlers.
    /// </summary>
    [DataContract]
    internal sealed class DataTryExpression : DataExpression
    {
        [DataMember(Name = nameof(Body))] private DataExpression _body;
        [DataMember(Name = nameof(Finally))] private DataExpression _finally;
        [DataMember(Name = nameof(Fault))] private DataExpression _fault;
        [DataMember(Name = nameof(Handlers))] private DataCatchBlock[] _handlers;

        /// <summary>
        /// The finally part is passed as the parameter final because finally is a keyword.
        /// </summary>
        public DataTryExpression(TryExpression tryExpression, DataExpression body, DataExpression final, DataExpression fault,
            IEnumerable<DataCatchBlock> handlers) : base(tryExpression)
        {
            _body = body;
            _finally = final;
            _fault = fault;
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
        /// The order of the checks decides which factory method is used.
        /// </summary>
        protected override object CreateInstance(DataExpressionContainer container)
        {
            var body = _body?.GetSystemExpression(container);
            var final = _finally?.GetSystemExpression(container);
            var fault = _fault?.GetSystemExpression(container);
            var handlers = _handlers?.Select(x => x.GetSystemInstance<CatchBlock>(container)).ToArray();
            // A fault block is checked first. TryFault takes no handlers or finally, so any stored
            // ones are not used.
            if (fault != null)
            {
                return Expression.TryFault(body, fault);
            }

            // Handlers together with a finally block give a try/catch/finally.
            if (final != null && handlers != null)
            {
                return Expression.TryCatchFinally(body, final, handlers);
            }

            // A finally block without handlers gives TryFinally. Otherwise TryCatch is used, which
            // needs at least one handler.
            return final != null ? Expression.TryFinally(body, final) : Expression.TryCatch(body, handlers);
        }
    }
}
