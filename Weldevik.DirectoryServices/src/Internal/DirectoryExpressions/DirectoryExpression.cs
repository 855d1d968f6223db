/*
 * Defines the base node of a directory query tree and static factories that build each kind of
 * node. Every node carries its query context and a node type. Subclasses supply equality, hashing
 * and query text through protected hooks, and the public Equals, GetHashCode, ToString and
 * ToQueryString forward to those hooks. A parent node renders each child through GetQueryFragment,
 * which adds parentheses when the child asks for them. Optimize lets a subclass's optimization run
 * to completion at most once per node.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Query;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions
{
    internal abstract class DirectoryExpression : FrameworkObject, IEquatable<DirectoryExpression>
    {
        private readonly QueryContext _queryContext;
        private readonly DirectoryNodeType _nodeType;

        /// <summary>
        /// Set only after PerformOptimization returns, so a call that throws leaves the node
        /// unoptimized and a later Optimize runs it again.
        /// </summary>
        private bool _optimized;

        protected DirectoryExpression(QueryContext queryContext, DirectoryNodeType nodeType)
        {
            _queryContext = queryContext;
            _nodeType = nodeType;
        }

        public QueryContext QueryContext => _queryContext;

        public Linq.DirectoryContext Context => _queryContext.Context;

        public DirectoryNodeType NodeType => _nodeType;

        public abstract Type ExpressionType { get; }

        public abstract bool RequiresParentheses { get; }

        public virtual bool IsNull => false;

        /// <summary>
        /// Even a null argument goes straight to EqualsCore, so each subclass must handle null; the
        /// subclasses shown here return false through their type-pattern test.
        /// </summary>
        public bool Equals(DirectoryExpression? obj)
        {
            return EqualsCore(obj);
        }

        /// <summary>
        /// Any object that is not a DirectoryExpression becomes null here and so is unequal;
        /// comparing a node to a plain string gives false.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return Equals(obj as DirectoryExpression);
        }

        public override int GetHashCode()
        {
            return GetHashCodeCore();
        }

        /// <summary>
        /// ToString returns the same query text as ToQueryString, so debug output shows the
        /// rendered filter fragment.
        /// </summary>
        public override string ToString()
        {
            return ToQueryString();
        }

        public string ToQueryString()
        {
            return GetQueryString();
        }

        /// <summary>
        /// The _optimized guard lets a node be reached more than once, for example directly and
        /// again through a parent that optimizes its children, and still do the work only once.
        /// </summary>
        public void Optimize()
        {
            if (!_optimized)
            {
                PerformOptimization();
                _optimized = true;
            }
        }

        protected abstract bool EqualsCore(DirectoryExpression? obj);

        protected abstract int GetHashCodeCore();

        protected abstract string GetQueryString();

        /// <summary>
        /// The default does nothing; nodes with children override it to optimize them.
        /// </summary>
        protected virtual void PerformOptimization()
        {
        }

        /// <summary>
        /// Renders a child for use inside a parent's text. A literal or member node comes back as
        /// is, while a node whose RequiresParentheses is true is wrapped: a LogicalNot over a
        /// member mapped to cn renders as (!(cn)).
        /// </summary>
        protected static string GetQueryFragment(DirectoryExpression expression)
        {
            return expression.RequiresParentheses
                ? "(" + expression.ToQueryString() + ")"
                : expression.ToQueryString();
        }

        /// <summary>
        /// The ConditionalAnd and ConditionalOr factories come in pairs: one overload joins exactly
        /// two operands, the other joins any sequence, and both build a
        /// DirectoryConditionalExpression with the chosen node type.
        /// </summary>
        public static DirectoryConditionalExpression MakeConditionalAnd(QueryContext queryContext, DirectoryExpression left, DirectoryExpression right)
        {
            return new DirectoryConditionalExpression(queryContext, DirectoryNodeType.ConditionalAnd, left, right);
        }

        public static DirectoryConditionalExpression MakeConditionalAnd(QueryContext queryContext, IEnumerable<DirectoryExpression> expressions)
        {
            return new DirectoryConditionalExpression(queryContext, DirectoryNodeType.ConditionalAnd, expressions);
        }

        public static DirectoryConditionalExpression MakeConditionalOr(QueryContext queryContext, DirectoryExpression left, DirectoryExpression right)
        {
            return new DirectoryConditionalExpression(queryContext, DirectoryNodeType.ConditionalOr, left, right);
        }

        public static DirectoryConditionalExpression MakeConditionalOr(QueryContext queryContext, IEnumerable<DirectoryExpression> expressions)
        {
            return new DirectoryConditionalExpression(queryContext, DirectoryNodeType.ConditionalOr, expressions);
        }

        /// <summary>
        /// The comparison factories fix ExpressionType to bool whatever the operand types are; only
        /// the node type differs between them.
        /// </summary>
        public static DirectoryBinaryExpression MakeEqual(QueryContext queryContext, DirectoryExpression left, DirectoryExpression right)
        {
            return new DirectoryBinaryExpression(queryContext, DirectoryNodeType.Equal, typeof(bool), left, right);
        }

        public static DirectoryBinaryExpression MakeNotEqual(QueryContext queryContext, DirectoryExpression left, DirectoryExpression right)
        {
            return new DirectoryBinaryExpression(queryContext, DirectoryNodeType.NotEqual, typeof(bool), left, right);
        }

        public static DirectoryBinaryExpression MakeGreaterThan(QueryContext queryContext, DirectoryExpression left, DirectoryExpression right)
        {
            return new DirectoryBinaryExpression(queryContext, DirectoryNodeType.GreaterThan, typeof(bool), left, right);
        }

        public static DirectoryBinaryExpression MakeGreaterThanOrEqual(QueryContext queryContext, DirectoryExpression left, DirectoryExpression right)
        {
            return new DirectoryBinaryExpression(queryContext, DirectoryNodeType.GreaterThanOrEqual, typeof(bool), left, right);
        }

        public static DirectoryBinaryExpression MakeLessThan(QueryContext queryContext, DirectoryExpression left, DirectoryExpression right)
        {
            return new DirectoryBinaryExpression(queryContext, DirectoryNodeType.LessThan, typeof(bool), left, right);
        }

        public static DirectoryBinaryExpression MakeLessThanOrEqual(QueryContext queryContext, DirectoryExpression left, DirectoryExpression right)
        {
            return new DirectoryBinaryExpression(queryContext, DirectoryNodeType.LessThanOrEqual, typeof(bool), left, right);
        }

        /// <summary>
        /// Unlike the comparisons, logical not and the bitwise factories take the result type from
        /// the caller, so it can follow the type of the translated call.
        /// </summary>
        public static DirectoryUnaryExpression MakeLogicalNot(QueryContext queryContext, Type expressionType, DirectoryExpression operand)
        {
            return new DirectoryUnaryExpression(queryContext, DirectoryNodeType.LogicalNot, expressionType, operand);
        }

        public static DirectoryBinaryExpression MakeBitwiseAnd(QueryContext queryContext, Type expressionType, DirectoryExpression left, DirectoryExpression right)
        {
            return new DirectoryBinaryExpression(queryContext, DirectoryNodeType.BitwiseAnd, expressionType, left, right);
        }

        public static DirectoryBinaryExpression MakeBitwiseOr(QueryContext queryContext, Type expressionType, DirectoryExpression left, DirectoryExpression right)
        {
            return new DirectoryBinaryExpression(queryContext, DirectoryNodeType.BitwiseOr, expressionType, left, right);
        }

        /// <summary>
        /// Takes the type from the value's runtime type, so a boxed 5 gives typeof(int). A null
        /// value has no runtime type, so it falls back to typeof(object).
        /// </summary>
        public static DirectoryConstantExpression MakeConstant(QueryContext queryContext, object? value)
        {
            return MakeConstant(queryContext, value != null ? value.GetType() : typeof(object), value);
        }

        public static DirectoryConstantExpression MakeConstant(QueryContext queryContext, Type expressionType, object? value)
        {
            return new DirectoryConstantExpression(queryContext, expressionType, value);
        }

        public static DirectoryLiteralExpression MakeLiteral(QueryContext queryContext, Type expressionType, string literal)
        {
            return new DirectoryLiteralExpression(queryContext, expressionType, literal);
        }

        /// <summary>
        /// Member and type nodes wrap metadata objects, and their query text is the metadata's
        /// MappedName.
        /// </summary>
        public static DirectoryMetaMemberExpression MakeMember(QueryContext queryContext, DirectoryMetaMember member)
        {
            return new DirectoryMetaMemberExpression(queryContext, member);
        }

        public static DirectoryMetaTypeExpression MakeType(QueryContext queryContext, DirectoryMetaType type)
        {
            return new DirectoryMetaTypeExpression(queryContext, type);
        }
    }
}
