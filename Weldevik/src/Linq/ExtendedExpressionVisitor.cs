/*
 * Routes each method-call node in a LINQ expression tree to its own overridable hook, one per
 * Enumerable or Queryable operator name. A derived visitor can then rewrite or reject particular
 * query operators, while every other node goes to the base visitor. VisitMethodCall checks the
 * method's declaring type, and VisitEnumerable or VisitQueryable then switches on the method name
 * to call the matching hook. Every hook that is not overridden calls DefaultImplementation, whose
 * behaviour depends on which constructor built the instance: with the public one the call and its
 * children are visited as usual, and with the internal one the call is rejected by throwing. Calls
 * to any other method, and operator names missing from the switches, skip the hooks and the
 * factory.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Weldevik.Linq
{
    /// <summary>
    /// The only state is the exception factory, which is fixed at construction, so one instance
    /// behaves the same way across any number of Visit calls. Derived classes extend it by
    /// overriding individual VisitEnumerableX or VisitQueryableX hooks, not by overriding
    /// VisitMethodCall.
    /// </summary>
    public class ExtendedExpressionVisitor : DynamicExpressionVisitor
    {
        /// <summary>
        /// Null when the public constructor is used. It is set once by the internal constructor and
        /// read only by DefaultImplementation. It receives the call node being visited, so the
        /// exception it builds can draw on node.Method or node.Arguments.
        /// </summary>
        private readonly Func<MethodCallExpression, Exception> _exceptionFactory;

        /// <summary>
        /// Leaves the factory null, so every hook that is not overridden falls back to ordinary
        /// traversal. A visitor with no overridden hooks therefore walks the whole tree and returns
        /// whatever the base visitor returns.
        /// </summary>
        public ExtendedExpressionVisitor(): base()
        {
            
        }

        /// <summary>
        /// Selects the strict mode: any Enumerable or Queryable operator whose hook is not
        /// overridden stops the whole visit with the factory's exception. Only code in the same
        /// assembly can choose this mode, and passing null gives the same behaviour as the public
        /// constructor.
        /// </summary>
        internal ExtendedExpressionVisitor(Func<MethodCallExpression, Exception> exceptionAsDefaultImplementation) : base()
        {
            this._exceptionFactory = exceptionAsDefaultImplementation;
        }

        /// <summary>
        /// Shared fallback behind every hook. With no factory it traverses the node normally; with
        /// a factory it throws. Example in strict mode: for q.Where(x =&gt; x &gt; 1).Select(x
        /// =&gt; x * 2), the Select hook runs first because Select is the outermost call, so the
        /// exception is raised there and the inner Where call is never reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Expression DefaultImplementation(MethodCallExpression node)
        {
            if (_exceptionFactory != null)
            {
                // The exception propagates out of the caller's Visit and abandons any partial
                // rewrite. If the factory returns null, the throw statement raises a
                // NullReferenceException instead.
                throw _exceptionFactory(node);
            }
            // This base call targets the base visitor, not this class's override. It visits
            // node.Object and node.Arguments without dispatching this node again, while operator
            // calls nested inside the arguments still reach their own hooks.
            return base.VisitMethodCall(node);
        }

        /// <summary>
        /// Matches on the simple method name only, so every overload of an operator lands in the
        /// same hook. For example, Sum over a sequence of ints and Sum(source, x =&gt; x.Price)
        /// both reach VisitEnumerableSum, and an override must tell them apart by
        /// node.Arguments.Count or by parameter types. Type arguments are not part of Method.Name,
        /// so generic methods need no special handling.
        /// </summary>
        protected virtual Expression VisitEnumerable(MethodCallExpression node)
        {
            // The switch compares strings ordinally and case-sensitively, and each name appears
            // once, so a name matches at most one hook.
            switch (node.Method.Name)
            {
                case "Aggregate":
                    return VisitEnumerableAggregate(node);
                case "All":
                    return VisitEnumerableAll(node);
                case "Any":
                    return VisitEnumerableAny(node);
                case "AsEnumerable":
                    return VisitEnumerableAsEnumerable(node);
                case "Average":
                    return VisitEnumerableAverage(node);
                case "Cast":
                    return VisitEnumerableCast(node);
                case "Concat":
                    return VisitEnumerableConcat(node);
                case "Contains":
                    return VisitEnumerableContains(node);
                case "Count":
                    return VisitEnumerableCount(node);
                case "DefaultIfEmpty":
                    return VisitEnumerableDefaultIfEmpty(node);
                case "Distinct":
                    return VisitEnumerableDistinct(node);
                case "ElementAt":
                    return VisitEnumerableElementAt(node);
                case "ElementAtOrDefault":
                    return VisitEnumerableElementAtOrDefault(node);
                case "Except":
                    return VisitEnumerableExcept(node);
                case "First":
                    return VisitEnumerableFirst(node);
                case "FirstOrDefault":
                    return VisitEnumerableFirstOrDefault(node);
                case "GroupBy":
                    return VisitEnumerableGroupBy(node);
                case "GroupJoin":
                    return VisitEnumerableGroupJoin(node);
                case "Intersect":
                    return VisitEnumerableIntersect(node);
                case "Join":
                    return VisitEnumerableJoin(node);
                case "Last":
                    return VisitEnumerableLast(node);
                case "LastOrDefault":
                    return VisitEnumerableLastOrDefault(node);
                case "LongCount":
                    return VisitEnumerableLongCount(node);
                case "Max":
                    return VisitEnumerableMax(node);
                case "Min":
                    return VisitEnumerableMin(node);
                case "OfType":
                    return VisitEnumerableOfType(node);
                case "OrderBy":
                    return VisitEnumerableOrderBy(node);
                case "OrderByDescending":
                    return VisitEnumerableOrderByDescending(node);
                // Range and Repeat are static generators with no source sequence, so
                // node.Arguments holds only (start, count) or (element, count). These cases appear
                // only in this switch, because VisitQueryable has no counterpart for them.
                case "Range":
                    return VisitEnumerableRange(node);
                case "Repeat":
                    return VisitEnumerableRepeat(node);
                case "Reverse":
                    return VisitEnumerableReverse(node);
                case "Select":
                    return VisitEnumerableSelect(node);
                case "SelectMany":
                    return VisitEnumerableSelectMany(node);
                case "SequenceEqual":
                    return VisitEnumerableSequenceEqual(node);
                case "Single":
                    return VisitEnumerableSingle(node);
                case "SingleOrDefault":
                    return VisitEnumerableSingleOrDefault(node);
                case "Skip":
                    return VisitEnumerableSkip(node);
                case "SkipWhile":
                    return VisitEnumerableSkipWhile(node);
                case "Sum":
                    return VisitEnumerableSum(node);
                case "Take":
                    return VisitEnumerableTake(node);
                case "TakeWhile":
                    return VisitEnumerableTakeWhile(node);
                case "ThenBy":
                    return VisitEnumerableThenBy(node);
                case "ThenByDescending":
                    return VisitEnumerableThenByDescending(node);
                case "Union":
                    return VisitEnumerableUnion(node);
                case "Where":
                    return VisitEnumerableWhere(node);
                case "Zip":
                    return VisitEnumerableZip(node);
                case "Append":
                    return VisitEnumerableAppend(node);
                case "Prepend":
                    return VisitEnumerablePrepend(node);
                case "SkipLast":
                    return VisitEnumerableSkipLast(node);
                case "TakeLast":
                    return VisitEnumerableTakeLast(node);
                // If the runtime's Enumerable has no method with one of these names, the case
                // never matches and its hook is never reached, which does no harm.
                case "Chunk":
                    return VisitEnumerableChunk(node);
                case "DistinctBy":
                    return VisitEnumerableDistinctBy(node);
                case "ExceptBy":
                    return VisitEnumerableExceptBy(node);
                case "IntersectBy":
                    return VisitEnumerableIntersectBy(node);
                case "MaxBy":
                    return VisitEnumerableMaxBy(node);
                case "MinBy":
                    return VisitEnumerableMinBy(node);
                case "UnionBy":
                    return VisitEnumerableUnionBy(node);
                case "Order":
                    return VisitEnumerableOrder(node);
                case "OrderDescending":
                    return VisitEnumerableOrderDescending(node);
                // Enumerable methods that are not listed, such as ToList or ToArray, skip both the
                // hooks and DefaultImplementation, so they are visited normally even when an
                // exception factory is set.
                default:
                    return base.VisitMethodCall(node);
            }
        }

        /// <summary>
        /// Every hook receives the whole call node. Because these are static extension methods,
        /// node.Object is null and the source sequence is node.Arguments[0]. An override that wants
        /// nested calls processed must visit the arguments itself. Calling base.VisitMethodCall
        /// from a derived class re-enters this class's VisitMethodCall, which dispatches straight
        /// back to the same hook and recurses without end.
        /// </summary>
        protected virtual Expression VisitEnumerableAggregate(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableAll(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableAny(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableAsEnumerable(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableAverage(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableCast(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableConcat(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableContains(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableCount(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableDefaultIfEmpty(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableDistinct(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableElementAt(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableElementAtOrDefault(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableExcept(MethodCallExpression node) => DefaultImplementation(node);

        /// <summary>
        /// Covers both First(source) and First(source, predicate). With a predicate, a lambda sits
        /// at node.Arguments[1] directly, not wrapped in a Quote node.
        /// </summary>
        protected virtual Expression VisitEnumerableFirst(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableFirstOrDefault(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableGroupBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableGroupJoin(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableIntersect(MethodCallExpression node) => DefaultImplementation(node);

        /// <summary>
        /// The main Join overload has five arguments: outer, inner, outer key selector, inner key
        /// selector and result selector. An overload that adds an equality comparer has six, so
        /// Arguments.Count separates the two.
        /// </summary>
        protected virtual Expression VisitEnumerableJoin(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableLast(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableLastOrDefault(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableLongCount(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableMax(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableMin(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableOfType(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableOrderBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableOrderByDescending(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableRange(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableRepeat(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableReverse(MethodCallExpression node) => DefaultImplementation(node);

        /// <summary>
        /// Select(source, x =&gt; ...) and the indexed Select(source, (x, i) =&gt; ...) share this
        /// hook. The lambda's Parameters.Count, 1 or 2, tells them apart.
        /// </summary>
        protected virtual Expression VisitEnumerableSelect(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableSelectMany(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableSequenceEqual(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableSingle(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableSingleOrDefault(MethodCallExpression node) => DefaultImplementation(node);

        /// <summary>
        /// The count argument is a ConstantExpression when written as a literal. When it comes from
        /// a captured local, it is a member access on a closure object, so an override that reads
        /// its value has to handle both shapes.
        /// </summary>
        protected virtual Expression VisitEnumerableSkip(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableSkipWhile(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableSum(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableTake(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableTakeWhile(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableThenBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableThenByDescending(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableUnion(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableWhere(MethodCallExpression node) => DefaultImplementation(node);

        /// <summary>
        /// Zip(first, second, resultSelector) and the three-sequence Zip(first, second, third) both
        /// have three arguments. Only the type of Arguments[2], a lambda or a sequence,
        /// distinguishes them.
        /// </summary>
        protected virtual Expression VisitEnumerableZip(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableAppend(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerablePrepend(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableSkipLast(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableTakeLast(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableChunk(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableDistinctBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableExceptBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableIntersectBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableMaxBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableMinBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableUnionBy(MethodCallExpression node) => DefaultImplementation(node);

        /// <summary>
        /// Order and OrderDescending take no key selector, so node.Arguments holds only the source,
        /// plus a comparer when that overload is used.
        /// </summary>
        protected virtual Expression VisitEnumerableOrder(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitEnumerableOrderDescending(MethodCallExpression node) => DefaultImplementation(node);

        /// <summary>
        /// This override and the similar one-line overrides below only forward to the base visitor
        /// and change nothing. A derived class that overrides one of them and calls base still
        /// reaches the base behaviour through here.
        /// </summary>
        protected override Expression VisitBinary(BinaryExpression node) => base.VisitBinary(node);

        protected override Expression VisitBlock(BlockExpression node) => base.VisitBlock(node);

        protected override CatchBlock VisitCatchBlock(CatchBlock node) => base.VisitCatchBlock(node);

        protected override Expression VisitConditional(ConditionalExpression node) => base.VisitConditional(node);

        protected override Expression VisitConstant(ConstantExpression node) => base.VisitConstant(node);

        protected override Expression VisitDebugInfo(DebugInfoExpression node) => base.VisitDebugInfo(node);

        protected override Expression VisitDefault(DefaultExpression node) => base.VisitDefault(node);

        protected override Expression VisitDynamic(DynamicExpression node) => base.VisitDynamic(node);

        protected override ElementInit VisitElementInit(ElementInit node) => base.VisitElementInit(node);

        protected override Expression VisitExtension(Expression node) => base.VisitExtension(node);

        protected override Expression VisitGoto(GotoExpression node) => base.VisitGoto(node);

        protected override Expression VisitIndex(IndexExpression node) => base.VisitIndex(node);

        protected override Expression VisitInvocation(InvocationExpression node) => base.VisitInvocation(node);

        protected override Expression VisitLabel(LabelExpression node) => base.VisitLabel(node);

        protected override LabelTarget VisitLabelTarget(LabelTarget node) => base.VisitLabelTarget(node);

        /// <summary>
        /// Lambdas inside operator arguments arrive here only when their call's hook visits the
        /// arguments, which happens through DefaultImplementation without a factory or through an
        /// override that visits them itself.
        /// </summary>
        protected override Expression VisitLambda<T>(Expression<T> node) => base.VisitLambda(node);

        protected override Expression VisitListInit(ListInitExpression node) => base.VisitListInit(node);

        protected override Expression VisitLoop(LoopExpression node) => base.VisitLoop(node);

        protected override Expression VisitMember(MemberExpression node) => base.VisitMember(node);

        protected override MemberAssignment VisitMemberAssignment(MemberAssignment node) => base.VisitMemberAssignment(node);

        protected override MemberBinding VisitMemberBinding(MemberBinding node) => base.VisitMemberBinding(node);

        protected override Expression VisitMemberInit(MemberInitExpression node) => base.VisitMemberInit(node);

        protected override MemberListBinding VisitMemberListBinding(MemberListBinding node) => base.VisitMemberListBinding(node);

        protected override MemberMemberBinding VisitMemberMemberBinding(MemberMemberBinding node) => base.VisitMemberMemberBinding(node);

        /// <summary>
        /// Entry point for every call node. The exact comparison of declaring types means that
        /// string.Contains, List&lt;T&gt;.Contains, or an extension with an operator's name on
        /// another static class all go straight to the base visitor. Example: in q.Where(x =&gt; x
        /// &gt; 1).Select(x =&gt; x * 2), the root Select call is declared on Queryable, so it goes
        /// to VisitQueryable and then to VisitQueryableSelect. Where is reached only when that hook
        /// visits Arguments[0].
        /// </summary>
        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            if (node.Method.DeclaringType == typeof(Enumerable))
            {
                // An Enumerable call inside a Queryable tree, such as c.Orders.Any() inside a
                // lambda body, arrives on this branch, not at VisitQueryable.
                return VisitEnumerable(node);
            }
            if (node.Method.DeclaringType == typeof(Queryable))
            {
                return VisitQueryable(node);
            }
            // With no factory, this path and DefaultImplementation behave the same. The factory
            // never applies to calls that reach this line.
            return base.VisitMethodCall(node);
        }

        protected override Expression VisitNew(NewExpression node) => base.VisitNew(node);

        protected override Expression VisitNewArray(NewArrayExpression node) => base.VisitNewArray(node);

        protected override Expression VisitParameter(ParameterExpression node) => base.VisitParameter(node);

        protected override Expression VisitRuntimeVariables(RuntimeVariablesExpression node) => base.VisitRuntimeVariables(node);

        protected override Expression VisitSwitch(SwitchExpression node) => base.VisitSwitch(node);

        protected override SwitchCase VisitSwitchCase(SwitchCase node) => base.VisitSwitchCase(node);

        protected override Expression VisitTry(TryExpression node) => base.VisitTry(node);

        protected override Expression VisitTypeBinary(TypeBinaryExpression node) => base.VisitTypeBinary(node);

        protected override Expression VisitUnary(UnaryExpression node) => base.VisitUnary(node);

        /// <summary>
        /// Uses the same name-only matching as VisitEnumerable, over Queryable's names: AsQueryable
        /// stands where AsEnumerable stood, and Range and Repeat are absent. Lambda arguments of
        /// calls built by Queryable are wrapped in a Quote UnaryExpression, so an override reads
        /// the lambda through ((UnaryExpression)node.Arguments[1]).Operand.
        /// </summary>
        protected virtual Expression VisitQueryable(MethodCallExpression node)
        {
            switch (node.Method.Name)
            {
                case "Aggregate":
                    return VisitQueryableAggregate(node);
                case "All":
                    return VisitQueryableAll(node);
                case "Any":
                    return VisitQueryableAny(node);
                case "AsQueryable":
                    return VisitQueryableAsQueryable(node);
                case "Average":
                    return VisitQueryableAverage(node);
                case "Cast":
                    return VisitQueryableCast(node);
                case "Concat":
                    return VisitQueryableConcat(node);
                case "Contains":
                    return VisitQueryableContains(node);
                case "Count":
                    return VisitQueryableCount(node);
                case "DefaultIfEmpty":
                    return VisitQueryableDefaultIfEmpty(node);
                case "Distinct":
                    return VisitQueryableDistinct(node);
                case "ElementAt":
                    return VisitQueryableElementAt(node);
                case "ElementAtOrDefault":
                    return VisitQueryableElementAtOrDefault(node);
                case "Except":
                    return VisitQueryableExcept(node);
                case "First":
                    return VisitQueryableFirst(node);
                case "FirstOrDefault":
                    return VisitQueryableFirstOrDefault(node);
                case "GroupBy":
                    return VisitQueryableGroupBy(node);
                case "GroupJoin":
                    return VisitQueryableGroupJoin(node);
                case "Intersect":
                    return VisitQueryableIntersect(node);
                case "Join":
                    return VisitQueryableJoin(node);
                case "Last":
                    return VisitQueryableLast(node);
                case "LastOrDefault":
                    return VisitQueryableLastOrDefault(node);
                case "LongCount":
                    return VisitQueryableLongCount(node);
                case "Max":
                    return VisitQueryableMax(node);
                case "Min":
                    return VisitQueryableMin(node);
                case "OfType":
                    return VisitQueryableOfType(node);
                case "OrderBy":
                    return VisitQueryableOrderBy(node);
                case "OrderByDescending":
                    return VisitQueryableOrderByDescending(node);
                case "Reverse":
                    return VisitQueryableReverse(node);
                case "Select":
                    return VisitQueryableSelect(node);
                case "SelectMany":
                    return VisitQueryableSelectMany(node);
                case "SequenceEqual":
                    return VisitQueryableSequenceEqual(node);
                case "Single":
                    return VisitQueryableSingle(node);
                case "SingleOrDefault":
                    return VisitQueryableSingleOrDefault(node);
                case "Skip":
                    return VisitQueryableSkip(node);
                case "SkipWhile":
                    return VisitQueryableSkipWhile(node);
                case "Sum":
                    return VisitQueryableSum(node);
                case "Take":
                    return VisitQueryableTake(node);
                case "TakeWhile":
                    return VisitQueryableTakeWhile(node);
                case "ThenBy":
                    return VisitQueryableThenBy(node);
                case "ThenByDescending":
                    return VisitQueryableThenByDescending(node);
                case "Union":
                    return VisitQueryableUnion(node);
                case "Where":
                    return VisitQueryableWhere(node);
                case "Zip":
                    return VisitQueryableZip(node);
                case "Append":
                    return VisitQueryableAppend(node);
                case "Prepend":
                    return VisitQueryablePrepend(node);
                case "SkipLast":
                    return VisitQueryableSkipLast(node);
                case "TakeLast":
                    return VisitQueryableTakeLast(node);
                case "Chunk":
                    return VisitQueryableChunk(node);
                case "DistinctBy":
                    return VisitQueryableDistinctBy(node);
                case "ExceptBy":
                    return VisitQueryableExceptBy(node);
                case "IntersectBy":
                    return VisitQueryableIntersectBy(node);
                case "MaxBy":
                    return VisitQueryableMaxBy(node);
                case "MinBy":
                    return VisitQueryableMinBy(node);
                case "UnionBy":
                    return VisitQueryableUnionBy(node);
                case "Order":
                    return VisitQueryableOrder(node);
                case "OrderDescending":
                    return VisitQueryableOrderDescending(node);
                // Any Queryable method whose name is not among the cases is visited normally here,
                // even in strict mode.
                default:
                    return base.VisitMethodCall(node);
            }
        }

        /// <summary>
        /// The plain, seeded, and seeded-with-result-selector overloads all share this hook, with
        /// node.Arguments.Count of 2, 3 and 4 respectively.
        /// </summary>
        protected virtual Expression VisitQueryableAggregate(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableAll(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableAny(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableAsQueryable(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableAverage(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableCast(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableConcat(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableContains(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableCount(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableDefaultIfEmpty(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableDistinct(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableElementAt(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableElementAtOrDefault(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableExcept(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableFirst(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableFirstOrDefault(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableGroupBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableGroupJoin(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableIntersect(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableJoin(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableLast(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableLastOrDefault(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableLongCount(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableMax(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableMin(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableOfType(MethodCallExpression node) => DefaultImplementation(node);

        /// <summary>
        /// Traversal meets an ordering chain outermost first. In q.OrderBy(a).ThenBy(b), the ThenBy
        /// hook runs before this one, and OrderBy is reached only if the ThenBy hook visits its
        /// source at Arguments[0].
        /// </summary>
        protected virtual Expression VisitQueryableOrderBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableOrderByDescending(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableReverse(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableSelect(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableSelectMany(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableSequenceEqual(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableSingle(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableSingleOrDefault(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableSkip(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableSkipWhile(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableSum(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableTake(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableTakeWhile(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableThenBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableThenByDescending(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableUnion(MethodCallExpression node) => DefaultImplementation(node);

        /// <summary>
        /// In q.Where(x =&gt; x.Active), node.Arguments[0] is the source expression, often a
        /// constant holding the IQueryable, and node.Arguments[1] is the quoted predicate.
        /// </summary>
        protected virtual Expression VisitQueryableWhere(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableZip(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableAppend(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryablePrepend(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableSkipLast(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableTakeLast(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableChunk(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableDistinctBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableExceptBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableIntersectBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableMaxBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableMinBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableUnionBy(MethodCallExpression node) => DefaultImplementation(node);

        protected virtual Expression VisitQueryableOrder(MethodCallExpression node) => DefaultImplementation(node);

        /// <summary>
        /// A new operator name needs both a case in the matching switch and a hook like this one.
        /// Without them it falls to the default branch and is never seen by a hook or the factory.
        /// </summary>
        protected virtual Expression VisitQueryableOrderDescending(MethodCallExpression node) => DefaultImplementation(node);
    }
}
