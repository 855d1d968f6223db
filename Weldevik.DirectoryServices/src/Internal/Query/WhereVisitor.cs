/*
 * Translates the body of a LINQ predicate lambda into a tree of QueryExpression nodes that render
 * as LDAP-style filter text. The visit overrides share one stack: each leaves its translated node
 * there, and composite nodes visit their children, pop the results and push a combined node.
 * Members the DirectoryMetaType maps become member nodes, and other member reads, constructor
 * calls and qualifying method calls are compiled and run at once to become constants. Call Execute
 * first and then GetQueryExpression, which drains the stack into an AND group and optimizes it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Principal;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.QueryExpressions;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Query
{
    /// <summary>
    /// Single-use visitor for one predicate; the stack holds its state between Execute and
    /// GetQueryExpression.
    /// </summary>
    internal class WhereVisitor : ExpressionVisitor
    {
        /// <summary>
        /// Decides whether a CLR member maps to a directory attribute; GetMember returning null
        /// means the member is unmapped.
        /// </summary>
        private readonly DirectoryMetaType _metaType;
        private readonly LambdaExpression _predicate;
        /// <summary>
        /// Each visit override leaves its translated node here, and parents pop their children's
        /// results right after visiting them; whatever is left after Execute is collected by
        /// GetQueryExpression.
        /// </summary>
        private readonly Stack<QueryExpression> _queryExpressionStack = new();
        /// <summary>
        /// Keeps Execute from walking the predicate twice, which would push the same nodes onto the
        /// stack again.
        /// </summary>
        private bool _visited;

        public WhereVisitor(DirectoryMetaType metaType, LambdaExpression predicate)
        {
            _metaType = metaType;
            _predicate = predicate;
        }

        public void Execute()
        {
            if (_visited) return;
            // Only the body is visited; references to mapped members of the lambda parameter are
            // recognised in VisitMember.
            Visit(_predicate.Body);
            _visited = true;
        }

        public QueryExpression GetQueryExpression()
        {
            // Root group: with one child its ToQueryString returns just that child's string, so a
            // single condition is not wrapped in an extra &.
            var queryConditionalExpression = new QueryConditionalExpression(QueryExpressionNodeType.ConditionalAnd);

            // Drains the stack, so a second call finds it empty and returns a group whose query
            // string is empty.
            while (_queryExpressionStack.Count > 0)
            {
                var queryExpression = _queryExpressionStack.Pop();
                // Non-boolean leftovers, such as a bare constant or member, cannot stand as a
                // condition and are dropped.
                if (queryExpression.ExpressionType != typeof(bool)) continue;
                queryConditionalExpression.Add(queryExpression);
            }

            // Optimizes the children first and then drops children whose query strings repeat.
            queryConditionalExpression.Optimize();

            return queryConditionalExpression;
        }

        protected override Expression VisitBinary(BinaryExpression node)
        {
            // This is the operator's result type: comparisons and logical operators give bool,
            // while for example int & int gives int and is rejected below.
            var expressionType = node.Type;
            var swapped = false;

            Visit(node.Left);
            // Pop returns null if the operand pushed nothing, so the type checks below then fail
            // for this side.
            var left = Pop();

            Visit(node.Right);
            var right = Pop();

            // Two constants are folded now, for example 2 * 3 becomes the constant 6; this is also
            // the only way arithmetic operators get through, since the switch below rejects them.
            if (left is QueryConstantExpression && right is QueryConstantExpression)
                return ProcessConstantBinaryExpression(node.NodeType, (QueryConstantExpression)left,
                                                       (QueryConstantExpression)right);

            // Puts a mapped member on the left, for example 5 < x.Age becomes left Age, right 5
            // with swapped set. Operands of && and || are never members, so they are swapped too;
            // only the four ordering comparisons read the flag.
            if (!(left is QueryMetaDataMemberExpression))
            {
                swapped = true;
                (left, right) = (right, left);
            }

            switch (node.NodeType)
            {
                // Bitwise & on two bools is treated like &&; on integers the result type is not
                // bool, so it breaks out to the invalid-operation error.
                case ExpressionType.And:
                case ExpressionType.AndAlso:
                    if (expressionType == typeof(bool))
                    {
                        Push(QueryExpressionFactory.ConditionalAnd(left, right));
                        return node;
                    }
                    break;
                case ExpressionType.Or:
                case ExpressionType.OrElse:
                    if (expressionType == typeof(bool))
                    {
                        Push(QueryExpressionFactory.ConditionalOr(left, right));
                        return node;
                    }
                    break;
                // Equality and inequality are symmetric, so the swap needs no adjustment here.
                case ExpressionType.Equal:
                    if (expressionType == typeof(bool))
                    {
                        Push(QueryExpressionFactory.Equal(left, right));
                        return node;
                    }
                    break;
                case ExpressionType.NotEqual:
                    if (expressionType == typeof(bool))
                    {
                        Push(QueryExpressionFactory.NotEqual(left, right));
                        return node;
                    }
                    break;
                case ExpressionType.GreaterThanOrEqual:
                    if (expressionType == typeof(bool))
                    {
                        // 5 >= x.Age means Age <= 5, so a swapped comparison uses the mirrored
                        // operator; the same mirroring applies to the three cases below.
                        Push(swapped
                                 ? QueryExpressionFactory.LessThanOrEqual(left, right)
                                 : QueryExpressionFactory.GreaterThanOrEqual(left, right));
                        return node;
                    }
                    break;
                case ExpressionType.GreaterThan:
                    if (expressionType == typeof(bool))
                    {
                        Push(swapped
                                 ? QueryExpressionFactory.LessThan(left, right)
                                 : QueryExpressionFactory.GreaterThan(left, right));
                        return node;
                    }
                    break;
                case ExpressionType.LessThanOrEqual:
                    if (expressionType == typeof(bool))
                    {
                        Push(swapped
                                 ? QueryExpressionFactory.GreaterThanOrEqual(left, right)
                                 : QueryExpressionFactory.LessThanOrEqual(left, right));
                        return node;
                    }
                    break;
                case ExpressionType.LessThan:
                    if (expressionType == typeof(bool))
                    {
                        Push(swapped
                                 ? QueryExpressionFactory.GreaterThan(left, right)
                                 : QueryExpressionFactory.LessThan(left, right));
                        return node;
                    }
                    break;
                // Any other operator, such as Add, Subtract or Coalesce, is rejected once an
                // operand is not a constant.
                default:
                    throw Errors.InvalidBinaryOperator(node.NodeType.ToString("g"));
            }

            // Reached by a supported operator whose result type is not bool.
            throw Errors.InvalidBinaryOperation(node.NodeType.ToString("g"), expressionType);
        }

        protected override Expression VisitConstant(ConstantExpression node)
        {
            // An IQueryable value here would mean a nested query, which cannot be expressed in a
            // single filter.
            if (node.Value is IQueryable) throw Errors.SubqueriesNotSupported();
            // Uses the node's static type rather than the value's runtime type, so a null keeps
            // its declared type.
            Push(QueryExpressionFactory.Constant(node.Type, node.Value));
            return node;
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            // A mapped member becomes a member node that later renders as the attribute name.
            var metaMember = _metaType.GetMember(node.Member);
            if (metaMember != null)
            {
                Push(QueryExpressionFactory.MetaMember(metaMember));
                return node;
            }

            // Anything else, such as a captured local or a property read off it, is computed now;
            // EvaluateConstant throws if the analyzer finds a parameter in it.
            if (EvaluateConstant(node) is ConstantExpression e)
            {
                Push(QueryExpressionFactory.Constant(e.Type, e.Value));
                return e;
            }

            throw Errors.UnmappedClassMember(node.Member);
        }

        /// <summary>
        /// QueryMethods calls and string methods on a mapped member are translated. Calls on a
        /// constant or unmapped member, or static calls, are evaluated now; anything else is rejected.
        /// </summary>
        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            var method = node.Method;
            // QueryMethods calls are markers for matching rules and are translated, never
            // executed.
            if (method.DeclaringType == typeof(QueryMethods))
                return ProcessQueryMethod(node);
            // Only string methods called on a mapped member are handled here. A string method called
            // on a constant value or an unmapped member falls through to evaluation.
            if (method.DeclaringType == typeof(string) && node.Object is MemberExpression stringTarget &&
                _metaType.GetMember(stringTarget.Member) != null) return ProcessStringMethod(node);

            // The && binds tighter than ||: an instance call on a constant, or on an unmapped
            // member such as a captured variable, is computed now.
            if (node.Object is ConstantExpression ||
                node.Object is MemberExpression target && _metaType.GetMember(target.Member) == null)
                if (EvaluateConstant(node) is ConstantExpression e)
                {
                    Push(QueryExpressionFactory.Constant(e.Type, e.Value));
                    return e;
                }

            // A static call is computed now as well; if its arguments use the lambda parameter,
            // EvaluateConstant rejects it.
            if (node.Object == null)
                if (EvaluateConstant(node) is ConstantExpression e)
                {
                    Push(QueryExpressionFactory.Constant(e.Type, e.Value));
                    return e;
                }

            // Reached by instance calls on anything else, for example a method of a mapped member
            // whose type is not string.
            throw Errors.InvalidMethod(method);
        }

        protected override Expression VisitNew(NewExpression node)
        {
            // A constructor call is computed now and becomes a constant; if its arguments use the
            // lambda parameter, EvaluateConstant throws.
            if (EvaluateConstant(node) is ConstantExpression e)
            {
                Push(QueryExpressionFactory.Constant(e.Type, e.Value));
                return e;
            }

            return base.VisitNew(node);
        }

        protected override Expression VisitUnary(UnaryExpression node)
        {
            // The operand is translated first so its kind decides the handling below.
            Visit(node.Operand);
            var expression = Pop();

            switch (expression)
            {
                // A constant operand is folded, for example Negate on 4 gives -4, or Convert of an
                // enum constant gives its number.
                case QueryConstantExpression constant:
                    return ProcessConstantUnaryExpression(node.NodeType, constant, node.Type);
                // A non-constant operand is accepted only under Not; any other unary, such as a
                // Convert wrapped around a mapped member, falls to the default and throws.
                case var _ when node.NodeType == ExpressionType.Not:
                {
                    // Only a logical Not is supported; ~ on an integer member breaks out to the
                    // invalid-operation error.
                    if (node.Type == typeof(bool))
                    {
                        switch (expression)
                        {
                            case QueryMetaDataMemberExpression memberExpression:
                                // A bare boolean member under ! becomes a comparison with true,
                                // for example !x.Enabled becomes Enabled != TRUE.
                                Push(QueryExpressionFactory.NotEqual(memberExpression,
                                                                     QueryExpressionFactory.Constant(true)));
                                break;
                            case var _ when expression is QueryLogicalExpression logicalExpression:
                                // Comparison nodes produce their own negated form through Negate.
                                Push(logicalExpression.Negate());
                                break;
                            default:
                                // AND/OR groups and other nodes are wrapped in a Not node.
                                Push(QueryExpressionFactory.Not(expression));
                                break;
                        }

                        return node;
                    }

                    break;
                }
                default:
                    throw Errors.InvalidUnaryOperator(node.NodeType.ToString("g"));
            }

            throw Errors.InvalidUnaryOperation(node.NodeType.ToString("g"), node.Type);
        }

        private void Push(QueryExpression expression)
        {
            _queryExpressionStack.Push(expression);
        }

        private QueryExpression Pop()
        {
            // Returns null instead of throwing on an empty stack, so callers must cope with a null
            // child.
            return _queryExpressionStack.Count > 0 ? _queryExpressionStack.Pop() : null;
        }

        private Expression ProcessConstantUnaryExpression(ExpressionType expressionType,
                                                          QueryConstantExpression operand, Type resultingType)
        {
            // Rebuilds the operand with its declared type so the operator resolves the same way it
            // would in C#.
            var left = Expression.Constant(operand.Value, operand.ExpressionType);
            var unary = Expression.MakeUnary(expressionType, left, resultingType);
            // Compiles a parameterless lambda around the operator and runs it, for example Convert
            // of an int constant to long gives a boxed long.
            var value = Expression.Lambda(unary).Compile().DynamicInvoke();
            Push(QueryExpressionFactory.Constant(resultingType, value));
            // The returned constant replaces the unary node in the tree handed back to the base
            // visitor.
            return Expression.Constant(value, unary.Type);
        }

        private Expression ProcessConstantBinaryExpression(ExpressionType expressionType,
                                                           QueryConstantExpression left, QueryConstantExpression right)
        {
            var cLeft = Expression.Constant(left.Value, left.ExpressionType);
            var cRight = Expression.Constant(right.Value, right.ExpressionType);
            // MakeBinary picks the operator from the two declared types; the result type is
            // binary.Type, for example bool for a comparison of two constants.
            var binary = Expression.MakeBinary(expressionType, cLeft, cRight);
            // Runs the folded operator now, for example 2 + 3 gives 5, which is then pushed as a
            // constant.
            var value = Expression.Lambda(binary).Compile().DynamicInvoke();
            Push(QueryExpressionFactory.Constant(binary.Type, value));
            return Expression.Constant(value, binary.Type);
        }

        private Expression ProcessQueryMethod(MethodCallExpression node)
        {
            var method = node.Method;
            ReadOnlyCollection<Expression> arguments = node.Arguments;

            // Only the two-argument BitwiseAnd and BitwiseOr are handled, each mapped to its own
            // matching-rule node kind.
            if ((method.Name == "BitwiseAnd" || method.Name == "BitwiseOr") && arguments.Count == 2)
            {
                var expressionType = method.Name == "BitwiseAnd"
                                         ? QueryExpressionNodeType.MatchingRuleAnd
                                         : QueryExpressionNodeType.MatchingRuleOr;
                Visit(arguments[0]);
                var left = Pop();
                Visit(arguments[1]);
                var right = Pop();

                // Both operand types must pass IsIntegral, for example an int flags member and an
                // int constant.
                if (left.ExpressionType.IsIntegral() && right.ExpressionType.IsIntegral())
                {
                    switch (left)
                    {
                        // The member goes first whichever side it was written on, so BitwiseAnd(4,
                        // x.Flags) gives the same node as BitwiseAnd(x.Flags, 4).
                        case QueryMetaDataMemberExpression when right is QueryConstantExpression:
                            Push(QueryExpressionFactory.MatchingRule(expressionType, left, right));
                            return node;
                        case QueryConstantExpression when right is QueryMetaDataMemberExpression:
                            Push(QueryExpressionFactory.MatchingRule(expressionType, right, left));
                            return node;
                    }
                }

                // Other argument shapes, such as two members or two constants, are rejected.
                throw Errors.InvalidMethodArguments(method);
            }

            throw Errors.InvalidMethod(method);
        }

        private Expression ProcessStringMethod(MethodCallExpression node)
        {
            var method = node.Method;
            ReadOnlyCollection<Expression> arguments = node.Arguments;

            // VisitMethodCall has already checked that the target is a mapped member; visiting it
            // yields the member node.
            if (node.Object is MemberExpression memberExpression)
            {
                Visit(memberExpression);

                // Only one-argument overloads are handled, so for example StartsWith with a
                // StringComparison argument is rejected.
                if (Pop() is QueryMetaDataMemberExpression metaMemberExpression && arguments.Count == 1)
                {
                    Visit(arguments[0]);

                    // The argument must reduce to a string constant, for example a captured
                    // variable that VisitMember has already computed.
                    if (Pop() is QueryConstantExpression { ExpressionType: { } type } constant && type == typeof(string))
                        switch (method.Name)
                        {
                            // Equals translates to plain equality, with the value escaped when
                            // rendered.
                            case "Equals":
                                Push(QueryExpressionFactory.Equal(metaMemberExpression, constant));
                                return node;
                            // StartsWith("a*b") becomes Equal with the literal a\2Ab*: the
                            // argument is escaped first and the trailing * is then added raw, so
                            // it acts as a wildcard. An empty argument renders as empty, so the
                            // literal is just *.
                            case "StartsWith":
                                Push(
                                    QueryExpressionFactory.Equal(
                                                                 metaMemberExpression,
                                                                 QueryExpressionFactory.Literal(constant.ExpressionType, constant.ToQueryString() + "*"))
                                );

                                return node;
                            // EndsWith("ab") gives the literal *ab, with the leading wildcard
                            // added after escaping.
                            case "EndsWith":
                                Push(
                                    QueryExpressionFactory.Equal(
                                                                 metaMemberExpression,
                                                                 QueryExpressionFactory.Literal(constant.ExpressionType, "*" + constant.ToQueryString()))
                                );

                                return node;
                            // Contains("a(b") gives the literal *a\28b*.
                            case "Contains":
                                Push(
                                    QueryExpressionFactory.Equal(
                                                                 metaMemberExpression,
                                                                 QueryExpressionFactory.Literal(constant.ExpressionType,
                                                                                                  $"*{constant.ToQueryString()}*"))
                                );

                                return node;
                        }
                }
            }

            // Any other string method, such as ToUpper, or an argument that is not a string
            // constant, ends here.
            throw Errors.InvalidMethod(method);
        }

        private static Expression EvaluateConstant(Expression expression)
        {
            // A constant is returned as is, so callers always get a ConstantExpression back.
            if (expression.NodeType == ExpressionType.Constant) return expression;

            var analyzer = new ExpressionAnalyzer(expression);
            // If the analyzer reports any parameter, the value cannot be computed ahead of time,
            // so it is rejected.
            if (analyzer.GetParameters().Length > 0) throw Errors.SubqueriesNotSupported();
            // Compiles and runs a parameterless lambda; an exception thrown by the user code
            // arrives wrapped in a TargetInvocationException from DynamicInvoke.
            var value = Expression.Lambda(expression).Compile().DynamicInvoke();
            // Typed with the expression's static type so that a null result keeps its declared
            // type.
            return Expression.Constant(value, expression.Type);
        }
    }
}
