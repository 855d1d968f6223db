/*
 * Serializes a try expression: its body, optional finally and fault blocks, and catch handlers. It
 * rebuilds it with whichever Expression.Try factory fits the parts present.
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
		[DataMember(Name = "Body")]
		private DataExpression _body;
		[DataMember(Name = "Finally")]
		private DataExpression _finally;
		[DataMember(Name = "Fault")]
		private DataExpression _fault;
		[DataMember(Name = "Handlers")]
		private DataCatchBlock[] _handlers;

		public DataTryExpression(TryExpression tryExpression, DataExpression body, DataExpression final, DataExpression fault, IEnumerable<DataCatchBlock> handlers) : base(tryExpression)
		{
			_body = body;
			_finally = final;
			_fault = fault;
			_handlers = handlers?.ToArray() ?? [];
		}

		internal DataTryExpression()
		{
		}

		public DataExpression Body => _body;

		public DataExpression Finally => _finally;

		public DataExpression Fault => _fault;

		public DataCatchBlock[] Handlers => _handlers;

		protected override object CreateInstance(DataExpressionContainer container)
		{
			var body = _body?.GetSystemExpression(container);
			var @finally = _finally?.GetSystemExpression(container);
			var fault = _fault?.GetSystemExpression(container);
			var handlers = !_handlers.IsNullOrEmpty() ? _handlers.Select(x => x.GetSystemInstance<CatchBlock>(container)).ToArray() : null;
			// A fault block takes priority, and in that case any finally block or handlers go
			// unused.
			if (fault != null)
			{
				return Expression.TryFault(body!, fault);
			}
			// With a finally block and at least one handler, the result is TryCatchFinally; for
			// example, a body with one catch of Exception and a finally.
			if (@finally != null && handlers != null)
			{
				return Expression.TryCatchFinally(body!, @finally, handlers);
			}
			if (@finally != null)
			{
				return Expression.TryFinally(body!, @finally);
			}
			// With handlers but no finally, the result is a plain TryCatch.
			return Expression.TryCatch(body!, handlers!);
		}
	}
}
