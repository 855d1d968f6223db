/*
 * Turns the body of a LINQ predicate into query expressions for the directory type described by
 * the meta type. Every visit override pushes the node it built onto one shared stack, and operator
 * handlers visit their operands and pop them back off, left then right. Execute must run before
 * GetQueryExpression, which drains the remaining boolean roots into one optimized AND node.
 * Subtrees that do not touch a mapped member are compiled and evaluated on the spot into
 * constants.
 */
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.QueryExpressionsOld;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Weldevik.DirectoryServices.Internal.QueryOld;

/// <summary>
/// LINQ expression tree visitor that uses the expression tree based visitor pattern to convert the tree into a QueryExpression
/// object hierarchy. This is done by maintaing a expression stack, pushing and popping expression nodes as it goes along.
/// </summary>
internal class WhereVisitor : ExpressionVisitor
{
	/// <summary>
	/// Holds partial results between visits. Each operand visit is expected to push one entry,
	/// which the caller pops straight away.
	/// </summary>
	private readonly Stack<ObsoleteQueryExpression> _queryExpressionStack = new Stack<ObsoleteQueryExpression>();
	private readonly DirectoryMetaType _metaType;
	private readonly LambdaExpression _predicate;
	/// <summary>
	/// Set only after a visit completes, so repeated Execute calls do not push the predicate twice.
	/// </summary>
	private bool _visited;

	public WhereVisitor(DirectoryMetaType metaType, LambdaExpression predicate)
	{
		this._metaType = metaType;
		this._predicate = predicate;
	}

	public void Execute()
	{
		if (!_visited)
		{
			// A null predicate visits nothing, so GetQueryExpression then returns an empty AND
			// that renders as an empty string.
			Visit(_predicate?.Body);
			_visited = true;
		}
	}

	public ObsoleteQueryExpression GetQueryExpression()
	{
		// Popping empties the stack, and Execute will not refill it, so a second call returns an
		// empty AND. Entries come off in reverse push order, and non-boolean leftovers are
		// dropped.
		var queryExpression = ObsoleteQueryExpressionFactory.ConditionalAnd();

		while (_queryExpressionStack.Count > 0)
		{
			var expr = _queryExpressionStack.Pop();
			if (expr.ExpressionType == typeof(bool))
			{
				queryExpression.Add(expr);
			}
		}

		queryExpression.Optimize();

		return queryExpression;
	}

	protected override Expression VisitBinary(BinaryExpression node)
	{
		// This is the operator's result type, used below to accept only boolean-valued operators.
		Type nodeType = node.Type;
		bool reversed = false;

		Visit(node.Left);
		// Pop yields null on an empty stack, which the check below turns into an exception.
		ObsoleteQueryExpression left = Pop();

		Visit(node.Right);
		ObsoleteQueryExpression right = Pop();

		if (left == null || right == null)
		{
			throw new InvalidOperationException();
		}

		// Two constants are folded by compiling the original operator, e.g. 2 + 3 pushes the
		// constant 5 typed int.
		if (left is ObsoleteQueryConstantExpression &&
			right is ObsoleteQueryConstantExpression)
		{
			return ProcessConstantBinaryExpression(node.NodeType, (ObsoleteQueryConstantExpression)left, (ObsoleteQueryConstantExpression)right);
		}

		// Filters are written member-first. When the left side is not a member the operands are
		// swapped, and reversed flips the ordering operators below, e.g. 5 < x becomes x > 5. For
		// AND and OR the swap only changes child order.
		if (left is not ObsoleteQueryMetaDataMemberExpression)
		{
			reversed = true;
			(left, right) = (right, left);
		}

		switch (node.NodeType)
		{
			case ExpressionType.And:
			case ExpressionType.AndAlso:
				{
					if (nodeType == typeof(bool))
					{
						Push(ObsoleteQueryExpressionFactory.ConditionalAnd(left, right));
						return node;
					}

					break;
				}

			case ExpressionType.Or:
			case ExpressionType.OrElse:
				{
					if (nodeType == typeof(bool))
					{
						Push(ObsoleteQueryExpressionFactory.ConditionalOr(left, right));
						return node;
					}

					break;
				}

			// Equality and inequality are symmetric, so a swapped pair needs no flip.
			case ExpressionType.Equal:
				{
					if (nodeType == typeof(bool))
					{
						Push(ObsoleteQueryExpressionFactory.Equal(left, right));
						return node;
					}

					break;
				}

			case ExpressionType.NotEqual:
				{
					if (nodeType == typeof(bool))
					{
						Push(ObsoleteQueryExpressionFactory.NotEqual(left, right));
						return node;
					}

					break;
				}

			case ExpressionType.GreaterThanOrEqual:
				{
					if (nodeType == typeof(bool))
					{
						Push(reversed ? ObsoleteQueryExpressionFactory.LessThanOrEqual(left, right) : ObsoleteQueryExpressionFactory.GreaterThanOrEqual(left, right));
						return node;
					}

					break;
				}

			case ExpressionType.GreaterThan:
				{
					if (nodeType == typeof(bool))
					{
						Push(reversed ? ObsoleteQueryExpressionFactory.LessThan(left, right) : ObsoleteQueryExpressionFactory.GreaterThan(left, right));
						return node;
					}

					break;
				}

			case ExpressionType.LessThanOrEqual:
				{
					if (nodeType == typeof(bool))
					{
						Push(reversed ? ObsoleteQueryExpressionFactory.GreaterThanOrEqual(left, right) : ObsoleteQueryExpressionFactory.LessThanOrEqual(left, right));
						return node;
					}

					break;
				}

			case ExpressionType.LessThan:
				{
					if (nodeType == typeof(bool))
					{
						Push(reversed ? ObsoleteQueryExpressionFactory.GreaterThan(left, right) : ObsoleteQueryExpressionFactory.LessThan(left, right));
						return node;
					}

					break;
				}

			default:
				// Operators outside this list, such as Add with a member operand, are rejected.
				throw Errors.InvalidBinaryOperator(node.NodeType.ToString("g"));
		}

		// Reached when a listed operator has a non-boolean result, e.g. x & 4 on an int member.
		throw Errors.InvalidBinaryOperation(node.NodeType.ToString("g"), nodeType);
	}

	protected override Expression VisitConstant(ConstantExpression node)
	{
		if (node.Value is IQueryable)
		{
			// IQueryable are unbound, we have to prevent evaluating them, e.g they could describe an iterator, which would block
			// until the enumeration finished
			throw Errors.SubqueriesNotSupported();
		}

		// node.Type is the constant's static type, so a null string constant still carries
		// typeof(string).
		Push(ObsoleteQueryExpressionFactory.Constant(node.Type, node.Value));
		return node;
	}

	protected override Expression VisitMember(MemberExpression node)
	{
		// A member mapped by the meta type becomes a member node. Anything else, such as a
		// captured local, is evaluated to its current value.
		DirectoryMetaMember member = _metaType.GetMember(node.Member);

		if (member != null)
		{
			Push(ObsoleteQueryExpressionFactory.MetaMember(member));
			return node;
		}

		// An unmapped member of the lambda parameter makes EvaluateConstant throw
		// SubqueriesNotSupported.
		if (EvaluateConstant(node) is ConstantExpression ex)
		{
			Push(ObsoleteQueryExpressionFactory.Constant(ex.Type, ex.Value));
			return ex;
		}

		throw Errors.UnmappedClassMember(node.Member);
	}

	protected override Expression VisitMethodCall(MethodCallExpression node)
	{
		MethodInfo mi = node.Method;
		// DirectoryFunctions calls are translated into matching-rule nodes and are never executed.
		if (mi.DeclaringType == typeof(DirectoryFunctions))
		{
			return ProcessQueryMethod(node);
		}

		// A string method on a mapped member becomes a filter. On an unmapped member, such as a
		// captured local, the whole call is evaluated to a constant instead.
		if (mi.DeclaringType == typeof(string) && node.Object is MemberExpression exp)
		{
			if (_metaType.GetMember(exp.Member) == null && EvaluateConstant(node) is ConstantExpression evaluated)
			{
				Push(ObsoleteQueryExpressionFactory.Constant(evaluated.Type, evaluated.Value));
				return evaluated;
			}

			return ProcessStringMethod(node);
		}

		// Instance calls on a literal constant, and static calls, are evaluated in full. They
		// throw if any argument refers to the lambda parameter.
		var constant = node.Object as ConstantExpression;
		if (constant != null)
		{
			constant = EvaluateConstant(node) as ConstantExpression;
			if (constant != null)
			{
				Push(ObsoleteQueryExpressionFactory.Constant(constant.Type, constant.Value));
				return constant;
			}
		}

		if (node.Object == null)
		{
			constant = EvaluateConstant(node) as ConstantExpression;
			if (constant != null)
			{
				Push(ObsoleteQueryExpressionFactory.Constant(constant.Type, constant.Value));
				return constant;
			}
		}

		// Any other instance call, e.g. one on a nested call result, is rejected.
		throw Errors.InvalidMethod(mi);
	}

	protected override Expression VisitNew(NewExpression node)
	{
		// Object creation such as new Guid(...) without parameter references is evaluated into one
		// constant, so such values can be written inline.
		if (EvaluateConstant(node) is ConstantExpression expression)
		{
			Push(ObsoleteQueryExpressionFactory.Constant(expression.Type, expression.Value));
			return expression;
		}

		return base.VisitNew(node);
	}

	protected override Expression VisitUnary(UnaryExpression node)
	{
		Visit(node.Operand);
		ObsoleteQueryExpression expr = Pop();

		if (expr == null)
		{
			throw new InvalidOperationException();
		}

		// Unary operators over constants are folded, e.g. Convert of the int 3 to long pushes 3
		// typed long. A Convert around a mapped member falls through and is rejected below.
		if (expr is ObsoleteQueryConstantExpression constantExpression)
		{
			return ProcessConstantUnaryExpression(node.NodeType, constantExpression, node.Type);
		}

		if (node.NodeType != ExpressionType.Not)
		{
			throw Errors.InvalidUnaryOperator(node.NodeType.ToString("g"));
		}

		// !x.Flag on a boolean member becomes Flag != TRUE. A logical node negates itself, and any
		// other boolean node is wrapped in a NOT.
		if (node.Type == typeof(bool))
		{
			if (expr is ObsoleteQueryMetaDataMemberExpression)
			{
				Push(ObsoleteQueryExpressionFactory.NotEqual(expr, ObsoleteQueryExpressionFactory.Constant(true)));
			}
			else if (expr is ObsoleteQueryLogicalExpression optimizedExpression)
			{
				Push(optimizedExpression.Negate());
			}
			else
			{
				Push(ObsoleteQueryExpressionFactory.Not(expr));
			}

			return node;
		}

		throw Errors.InvalidUnaryOperation(node.NodeType.ToString("g"), node.Type);
	}

	private void Push(ObsoleteQueryExpression expression)
	{
		_queryExpressionStack.Push(expression);
	}

	private ObsoleteQueryExpression Pop()
	{
		// Returns null rather than throwing, so callers can raise their own exception on a failed
		// operand.
		return _queryExpressionStack.Count > 0 ? _queryExpressionStack.Pop() : null;
	}

	private Expression ProcessConstantUnaryExpression(ExpressionType expressionType, ObsoleteQueryConstantExpression operand, Type resultingType)
	{
		// Rebuilding the constant with its declared type keeps the compiled operator's types as in
		// the source tree, e.g. a null int? stays nullable.
		ConstantExpression left = Expression.Constant(operand.Value, operand.ExpressionType);
		UnaryExpression unaryExpression = Expression.MakeUnary(expressionType, left, resultingType);
		// Exceptions from the operator, such as overflow in a checked conversion, surface from
		// DynamicInvoke wrapped in a TargetInvocationException.
		object value = Expression.Lambda(unaryExpression).Compile().DynamicInvoke();

		Push(ObsoleteQueryExpressionFactory.Constant(resultingType, value));

		// The parent pops the pushed entry, while this returned constant replaces the node for the
		// base visitor.
		return Expression.Constant(value, unaryExpression.Type);
	}

	private Expression ProcessConstantBinaryExpression(ExpressionType expressionType, ObsoleteQueryConstantExpression left, ObsoleteQueryConstantExpression right)
	{
		ConstantExpression leftExpression = Expression.Constant(left.Value, left.ExpressionType);
		ConstantExpression rightExpression = Expression.Constant(right.Value, right.ExpressionType);
		// MakeBinary needs operand types that suit the operator. Its result type, e.g. bool for a
		// comparison, becomes the pushed constant's type.
		BinaryExpression binaryExpression = Expression.MakeBinary(expressionType, leftExpression, rightExpression);
		object value = Expression.Lambda(binaryExpression).Compile().DynamicInvoke();

		Push(ObsoleteQueryExpressionFactory.Constant(binaryExpression.Type, value));

		return Expression.Constant(value, binaryExpression.Type);
	}

	private Expression ProcessQueryMethod(MethodCallExpression node)
	{
		MethodInfo mi = node.Method;
		ReadOnlyCollection<Expression> args = node.Arguments;

		// Only two-argument BitwiseAnd and BitwiseOr are supported, with integral operands where
		// exactly one is a mapped member and the other a constant.
		if ((mi.Name == nameof(DirectoryFunctions.BitwiseAnd)) ||
			(mi.Name == nameof(DirectoryFunctions.BitwiseOr)))
		{
			if (args.Count == 2)
			{
				var expressionType = mi.Name == nameof(DirectoryFunctions.BitwiseAnd) ? ObsoleteQueryExpressionNodeType.BitwiseAnd : ObsoleteQueryExpressionNodeType.BitwiseOr;

				Visit(args[0]);
				ObsoleteQueryExpression left = Pop();

				Visit(args[1]);
				ObsoleteQueryExpression right = Pop();

				if (left == null || right == null)
				{
					throw new InvalidOperationException();
				}

				if (TypeHelper.IsIntegral(left.ExpressionType) &&
					TypeHelper.IsIntegral(right.ExpressionType))
				{
					if ((left is ObsoleteQueryMetaDataMemberExpression) &&
						(right is ObsoleteQueryConstantExpression))
					{
						Push(ObsoleteQueryExpressionFactory.MatchingRule(expressionType, left, right));
						return node;
					}
					else if ((left is ObsoleteQueryConstantExpression) &&
							 (right is ObsoleteQueryMetaDataMemberExpression))
					{
						// The member is always passed first, so BitwiseAnd(2, x.Flags) gives the
						// same node as BitwiseAnd(x.Flags, 2).
						Push(ObsoleteQueryExpressionFactory.MatchingRule(expressionType, right, left));
						return node;
					}
				}

				throw Errors.InvalidMethodArguments(mi);
			}
		}

		throw Errors.InvalidMethod(mi);
	}

	private Expression ProcessStringMethod(MethodCallExpression node)
	{
		MethodInfo mi = node.Method;
		ReadOnlyCollection<Expression> args = node.Arguments;

		// Only single-argument calls on a mapped member with a string constant argument are
		// translated. Anything else falls through to InvalidMethod.
		if (node.Object is MemberExpression instance)
		{
			Visit(instance);
			if (Pop() is ObsoleteQueryMetaDataMemberExpression memberExpression &&
				args.Count == 1)
			{
				Visit(args[0]);
				if (Pop() is ObsoleteQueryConstantExpression constantExpression &&
					constantExpression.ExpressionType == typeof(string))
				{
					switch (mi.Name)
					{
						case nameof(string.Equals):
							Push(ObsoleteQueryExpressionFactory.Equal(memberExpression, constantExpression));
							return node;
						case nameof(string.StartsWith):
							// ToQueryString escapes the argument before the wildcard is appended,
							// so StartsWith("a*") yields "a\2A*" and only the appended '*' stays a
							// wildcard. An empty argument yields just "*".
							Push(ObsoleteQueryExpressionFactory.Equal(memberExpression, ObsoleteQueryExpressionFactory.Literal(constantExpression.ExpressionType, constantExpression.ToQueryString() + "*")));
							return node;
						case nameof(string.EndsWith):
							Push(ObsoleteQueryExpressionFactory.Equal(memberExpression, ObsoleteQueryExpressionFactory.Literal(constantExpression.ExpressionType, "*" + constantExpression.ToQueryString())));
							return node;
						case nameof(string.Contains):
							Push(ObsoleteQueryExpressionFactory.Equal(memberExpression, ObsoleteQueryExpressionFactory.Literal(constantExpression.ExpressionType, "*" + constantExpression.ToQueryString() + "*")));
							return node;
					}
				}
			}
		}

		throw Errors.InvalidMethod(mi);
	}

	private static Expression EvaluateConstant(Expression expression)
	{
		// A ConstantExpression is returned as is, without compiling.
		if (expression.NodeType == ExpressionType.Constant)
		{
			return expression;
		}

		// Parameters in the subtree mean it cannot be compiled without arguments, so translation
		// stops with SubqueriesNotSupported.
		var parameters = new ExpressionParameterAnalyzer(expression).GetParameters();
		if (parameters.Length > 0)
		{
			throw Errors.SubqueriesNotSupported();
		}

		// Compiling and running now captures the current values of locals and fields, e.g. a local
		// holding 5 becomes the constant 5.
		var value = Expression.Lambda(expression).Compile().DynamicInvoke();
		return Expression.Constant(value, expression.Type);
	}
}
