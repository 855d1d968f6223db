/*
 * Collects filter, sort, skip/take and distinct steps on a fluent builder and later replays them
 * onto any IQueryable<T>. Each builder call appends to one of four lists and returns the same
 * instance, so calls chain and the builder's state grows with every call. ApplyTo, called directly
 * or through CreateQuery, walks the lists without clearing them, so one builder can be applied to
 * several sources. For member-based sorting and distinct, a generic processor is created for the
 * member's run-time type, and ExpressionParameterAnalyzer recovers the lambda parameter so the
 * stored member expression can be wrapped back into a typed lambda.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Weldevik.Internal;
using Weldevik.Linq.Helpers;
using static Weldevik.Diagnostics.Checks;

namespace Weldevik.Linq
{
    /// <summary>
    /// The main class that makes a query
    /// </summary>
    public class QueryBuilder<T>
    {
        /// <summary>
        /// Each list stays null until its first call, and ApplyTo skips any null list.
        /// </summary>
        private List<Expression<Func<T, bool>>> _predicates;
        /// <summary>
        /// Sort keys in call order; the first becomes OrderBy or OrderByDescending and each later
        /// one a ThenBy variant.
        /// </summary>
        private List<OrderByInfo> _sortOrderItems;
        /// <summary>
        /// Skip and Take steps share one list so their relative call order is kept.
        /// </summary>
        private List<SkipTakeInfo> _skipTakeItems;
        /// <summary>
        /// Entries with a null Selector stand for a whole-element Distinct; the others hold the
        /// member to compare on.
        /// </summary>
        private List<DistinctInfo> _distinctItems;

        /// <summary>
        /// Each predicate becomes its own Where call, so several calls combine as a logical AND.
        /// </summary>
        public QueryBuilder<T> Where(Expression<Func<T, bool>> predicate)
        {
            CheckArgNotNull(predicate, nameof(predicate));
            if (_predicates == null)
            {
                _predicates = new List<Expression<Func<T, bool>>>();
            }

            _predicates.Add(predicate);

            return this;
        }

        public QueryBuilder<T> OrderBy<TMember>(Expression<Func<T, TMember>> member)
        {
            CheckArgNotNull(member, nameof(member));
            if (_sortOrderItems == null)
            {
                _sortOrderItems = new List<OrderByInfo>();
            }

            // Only the member body is kept; the lambda is rebuilt later in OrderByProcessor from
            // the parameter found inside it.
            var memberExpression = member.GetMemberExpression();

            _sortOrderItems.Add(new OrderByInfo
            {
                Selector = memberExpression,
                Ascending = true
            });

            return this;
        }

        public QueryBuilder<T> OrderByDescending<TMember>(Expression<Func<T, TMember>> member)
        {
            CheckArgNotNull(member, nameof(member));
            if (_sortOrderItems == null)
            {
                _sortOrderItems = new List<OrderByInfo>();
            }

            var memberExpression = member.GetMemberExpression();

            // This differs from OrderBy only in the flag, so OrderBy(a).OrderByDescending(b) sorts
            // by a ascending, then by b descending.
            _sortOrderItems.Add(new OrderByInfo
            {
                Selector = memberExpression,
                Ascending = false
            });

            return this;
        }

        /// <summary>
        /// Zero and negative counts are ignored and nothing is recorded.
        /// </summary>
        public QueryBuilder<T> Skip(int value)
        {
            if (value > 0)
            {
                if (_skipTakeItems == null)
                {
                    _skipTakeItems = new List<SkipTakeInfo>();
                }

                _skipTakeItems.Add(new SkipTakeInfo
                {
                    Count = value,
                    IsSkip = true
                });
            }

            return this;
        }

        /// <summary>
        /// As with Skip, a count of zero or less is ignored, so Take(0) leaves the query unlimited
        /// rather than empty.
        /// </summary>
        public QueryBuilder<T> Take(int value)
        {
            if (value > 0)
            {
                if (_skipTakeItems == null)
                {
                    _skipTakeItems = new List<SkipTakeInfo>();
                }

                _skipTakeItems.Add(new SkipTakeInfo
                {
                    Count = value,
                    IsSkip = false
                });
            }

            return this;
        }

        /// <summary>
        /// The index starts at zero: page 2 with size 10 skips 20 and takes 10. A page size of 0
        /// adds nothing, because Skip and Take ignore 0.
        /// </summary>
        public QueryBuilder<T> Page(int pageIndex, int pageSize)
        {
            // A negative index or size records nothing at all.
            if (pageIndex >= 0 && pageSize >= 0)
            {
                // For pageIndex 0 the product is 0 and Skip records nothing, so only the Take is
                // added. Calling Page twice appends more steps: Page(1,10).Page(1,10) gives skip
                // 10, take 10, skip 10, take 10, which yields nothing because the second skip
                // passes over all ten remaining rows.
                Skip(pageIndex * pageSize);
                Take(pageSize);
            }
            return this;
        }

        /// <summary>
        /// Each call adds another entry, so calling it twice applies Distinct twice.
        /// </summary>
        public QueryBuilder<T> Distinct()
        {
            if (_distinctItems == null)
            {
                _distinctItems = new List<DistinctInfo>();
            }

            _distinctItems.Add(new DistinctInfo());

            return this;
        }

        public QueryBuilder<T> Distinct<TMember>(Expression<Func<T, TMember>> member)
        {
            CheckArgNotNull(member, nameof(member));
            if (_distinctItems == null)
            {
                _distinctItems = new List<DistinctInfo>();
            }

            var memberExpression = member.GetMemberExpression();
            _distinctItems.Add(new DistinctInfo
            {
                Selector = memberExpression
            });

            return this;
        }

        public IQueryable<T> CreateQuery(IEnumerable<T> collection)
        {
            CheckArgNotNull(collection, nameof(collection));
            // Wraps the collection so the same replay logic used for other IQueryable sources
            // applies to it.
            var queryable = collection.AsQueryable();
            return ApplyTo(queryable);
        }

        /// <summary>
        /// The order is fixed whatever order the builder calls came in: filters, then sorting, then
        /// skip/take, then distinct, so distinct runs only on the page already cut.
        /// </summary>
        public IQueryable<T> ApplyTo(IQueryable<T> queryable)
        {
            CheckArgNotNull(queryable, nameof(queryable));

            // Filters come before ordering, so sorting only sees rows that passed every predicate.
            queryable = AddPredicates(queryable);
            queryable = AddOrderBy(queryable);
            queryable = AddSkipTake(queryable);
            queryable = AddDistinct(queryable);

            return queryable;
        }

        private IQueryable<T> AddPredicates(IQueryable<T> queryable)
        {
            if (_predicates != null)
            {
                foreach (var predicate in _predicates)
                {
                    queryable = queryable.Where(predicate);
                }
            }

            return queryable;
        }

        private IQueryable<T> AddOrderBy(IQueryable<T> queryable)
        {
            // This stays null until the first key is applied, which is how OrderByProcessor tells
            // OrderBy from ThenBy.
            IOrderedQueryable<T> orderedQueryable = null;
            if (_sortOrderItems != null)
            {
                foreach (var orderByItem in _sortOrderItems)
                {
                    Expression selector = orderByItem.Selector;
                    bool asc = orderByItem.Ascending;
                    // The selector's own type, not TMember, picks the generic arguments, since
                    // TMember is not stored with the entry.
                    var memberType = selector.Type;
                    var processorType = typeof(OrderByProcessor<,>).MakeGenericType(typeof(T), memberType);
                    // The member type is known only at run time, so a generic processor is built
                    // by reflection to get a strongly typed key lambda. Passing the ordered result
                    // on makes each later key a ThenBy.
                    var processor = (IExecutable<IOrderedQueryable<T>>)Activation.CreateInstance(processorType, queryable, orderedQueryable, selector, asc);
                    orderedQueryable = processor.Execute();
                }
            }
            // Without sort keys the query is returned unordered.
            return orderedQueryable ?? queryable;
        }

        private IQueryable<T> AddSkipTake(IQueryable<T> queryable)
        {
            if (_skipTakeItems != null)
            {
                // Steps run in the order they were added, so Skip(5).Take(10) differs from
                // Take(10).Skip(5).
                foreach (var skipTakeItem in _skipTakeItems)
                {
                    if (skipTakeItem.IsSkip)
                    {
                        queryable = queryable.Skip(skipTakeItem.Count);
                    }
                    else
                    {
                        queryable = queryable.Take(skipTakeItem.Count);
                    }
                }
            }
            return queryable;
        }

        private IQueryable<T> AddDistinct(IQueryable<T> queryable)
        {
            if (_distinctItems != null)
            {
                foreach (var distinctItem in _distinctItems)
                {
                    // A null selector means the parameterless Distinct, which compares whole
                    // elements.
                    if (distinctItem.Selector == null)
                    {
                        queryable = queryable.Distinct();
                    }
                    else
                    {
                        var selector = distinctItem.Selector;

                        var memberType = selector.Type;
                        var processorType = typeof(DistinctProcessor<,>).MakeGenericType(typeof(T), memberType);
                        // Member distinct goes through DistinctExtended on an in-memory sequence,
                        // so for a database-backed queryable this step and everything after it run
                        // on the client.
                        var processor = (IExecutable<IQueryable<T>>)Activation.CreateInstance(processorType, queryable, selector);
                        queryable = processor.Execute();
                    }
                }
            }
            return queryable;
        }
    }
}

namespace Weldevik.Linq.Helpers
{
    /// <summary>
    /// One recorded Distinct call; Selector stays null for the parameterless overload.
    /// </summary>
    internal class DistinctInfo
    {
        public MemberExpression Selector { get; set; }
    }

    /// <summary>
    /// Created by reflection in AddDistinct with TMember set to the selector's type, so the rebuilt
    /// lambda is strongly typed for DistinctExtended.
    /// </summary>
    internal class DistinctProcessor<TEntity, TMember> : IExecutable<IQueryable<TEntity>>
    {
        private readonly IQueryable<TEntity> _queryable;
        private readonly MemberExpression _memberExpression;

        public DistinctProcessor(IQueryable<TEntity> queryable, MemberExpression memberExpression)
        {
            _queryable = queryable;
            _memberExpression = memberExpression;
        }

        public IQueryable<TEntity> Execute()
        {
            // Recovers the lambda parameter from the member expression itself, so the rebuilt
            // lambda reuses the same ParameterExpression instance.
            var parameters = ExpressionHelper.GetParameters(_memberExpression);
            // Expression.Lambda throws if the parameters found do not match the single TEntity
            // input of Func<TEntity, TMember>, for example when the member expression contains no
            // parameter at all.
            var lambda = Expression.Lambda<Func<TEntity, TMember>>(_memberExpression, parameters);
            var orderedQueryble = _queryable.DistinctExtended(lambda);
            // The result is passed through AsQueryable so ApplyTo can keep chaining on
            // IQueryable<TEntity>.
            return orderedQueryble.AsQueryable();
        }
    }

    internal static class ExpressionHelper
    {
        /// <summary>
        /// A fresh visitor is made for each call, so nothing is cached between different
        /// expressions.
        /// </summary>
        public static ParameterExpression[] GetParameters(Expression expression)
        {
            var visitor = new ExpressionParameterAnalyzer(expression);
            return visitor.GetParameters();
        }
    }

    /// <summary>
    /// One sort key in call order; Ascending is false only for entries added by OrderByDescending.
    /// </summary>
    internal class OrderByInfo
    {
        public MemberExpression Selector { get; set; }
        public bool Ascending { get; set; }
    }

    /// <summary>
    /// Built by reflection in AddOrderBy; it receives both the current query and the ordered result
    /// so far, and uses only one of them.
    /// </summary>
    internal class OrderByProcessor<TEntity, TMember> : IExecutable<IOrderedQueryable<TEntity>>
    {
        /// <summary>
        /// Used only for the first key; later keys go through _orderedQueryable.
        /// </summary>
        private readonly IQueryable<TEntity> _queryable;
        private readonly IOrderedQueryable<TEntity> _orderedQueryable;
        private readonly MemberExpression _memberExpression;
        private readonly bool _ascending;


        public OrderByProcessor(IQueryable<TEntity> queryable, IOrderedQueryable<TEntity> orderedQueryable, MemberExpression memberExpression, bool ascending)
        {
            _queryable = queryable;
            _orderedQueryable = orderedQueryable;
            _memberExpression = memberExpression;
            _ascending = ascending;
        }

        public IOrderedQueryable<TEntity> Execute()
        {
            var parameters = ExpressionHelper.GetParameters(_memberExpression);
            // For x => x.Age the analyzer finds x, so the lambda becomes x => x.Age again with the
            // same parameter object.
            var lambda = Expression.Lambda<Func<TEntity, TMember>>(_memberExpression, parameters);
            // A null ordered query means this is the first sort key.
            bool isOrdered = _orderedQueryable != null;
            if (_ascending)
            {
                return isOrdered ? _orderedQueryable.ThenBy(lambda) : _queryable.OrderBy(lambda);
            }
            else
            {
                return isOrdered ? _orderedQueryable.ThenByDescending(lambda) : _queryable.OrderByDescending(lambda);
            }
        }
    }

    /// <summary>
    /// Walks an expression tree and collects every ParameterExpression it meets.
    /// </summary>
    internal class ExpressionParameterAnalyzer : ExpressionVisitor
    {
        private bool _executed;
        private readonly Expression _expression;
        /// <summary>
        /// Filled during the single visit and read by GetParameters.
        /// </summary>
        private readonly List<ParameterExpression> _parameters = new();

        public ExpressionParameterAnalyzer(Expression expression)
        {
            _expression = expression;
        }

        public ParameterExpression[] GetParameters()
        {
            Execute();
            // ToArray returns a new array, so callers cannot change the cached list.
            return _parameters.ToArray();
        }

        private void Execute()
        {
            // Visits only once, so repeated GetParameters calls return the cached result.
            if (!_executed)
            {
                Visit(_expression);
                _executed = true;
            }
        }

        protected override Expression VisitParameter(ParameterExpression parameterExpression)
        {
            // Each parameter is listed once, in the order first seen; names may be null or shared.
            if (!_parameters.Contains(parameterExpression))
            {
                _parameters.Add(parameterExpression);
            }
            // Visit's return value is discarded in Execute; only the side effect on _parameters
            // matters.
            return base.VisitParameter(parameterExpression);
        }
    }

    /// <summary>
    /// One recorded Skip or Take with a count above zero; IsSkip picks which operator AddSkipTake
    /// applies.
    /// </summary>
    internal class SkipTakeInfo
    {
        public int Count { get; set; }
        public bool IsSkip { get; set; }
    }
}
