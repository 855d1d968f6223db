/*
 * Walks an expression tree once and collects its parameter expressions, keeping the first one seen
 * for each name. Later calls to GetParameters reuse the collected set without walking the tree
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Weldevik.DirectoryServices.Internal.Query {
	internal class ExpressionAnalyzer : ExpressionVisitor {
		private bool _executed;
		private readonly Dictionary<string, ParameterExpression> _parameters = new Dictionary<string, ParameterExpression>();
		private readonly Expression _expression;

		public ExpressionAnalyzer(Expression expression) {
			_expression = expression;
		}

		public ParameterExpression[] GetParameters() {
			Execute();
			return _parameters.Values.ToArray();
		}

		private void Execute() {
			if(_executed)
				return;

			Visit(_expression);

			_executed = true;
		}

		protected override Expression VisitParameter(ParameterExpression p) {
			if(!_parameters.ContainsKey(p.Name!))
				_parameters.Add(p.Name!, p);

			return base.VisitParameter(p);
		}
	}
}
