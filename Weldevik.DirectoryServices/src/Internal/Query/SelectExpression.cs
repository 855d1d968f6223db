/*
 * Holds the parts of a translated directory query and turns its conditions into an LDAP filter
 * string. A SelectExpression creates and owns one SelectList, one WhereClause and one
 * OrderByClause, and passes itself to the list and the order-by clause. Conditions are collected
 * through WhereClause.AddCondition. SelectExpression.ToQueryString returns the where-clause text
 * and, as a side effect, stores the order-by text on the shared QueryContext, so that sort text is
 * only current after the call.
 */
using Weldevik.DirectoryServices.Internal.DirectoryExpressions;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Weldevik.DirectoryServices.Internal.Query
{
    internal class SelectExpression<TEntity, TResult>
        : FrameworkObject, IQueryText
    {
        private readonly QueryContext _queryContext;
        private readonly QueryStatement<TEntity, TResult> _queryStatement;
        private readonly SelectList<TEntity, TResult> _selectList;
        private readonly WhereClause _whereClause;
        private readonly OrderByClause<TEntity, TResult> _orderByClause;

        public SelectExpression(
            QueryContext queryContext,
            QueryStatement<TEntity, TResult> queryStatement)
        {
            _queryContext = queryContext;
            _queryStatement = queryStatement;
            _selectList = new SelectList<TEntity, TResult>(
                _queryContext,
                this);
            _whereClause = new WhereClause();
            _orderByClause = new OrderByClause<TEntity, TResult>(this);
        }

        public QueryContext QueryContext
        {
            get { return _queryContext; }
        }

        public QueryStatement<TEntity, TResult> QueryStatement
        {
            get { return _queryStatement; }
        }

        public SelectList<TEntity, TResult> SelectList
        {
            get { return _selectList; }
        }

        public WhereClause WhereClause
        {
            get { return _whereClause; }
        }

        public OrderByClause<TEntity, TResult> OrderByClause
        {
            get { return _orderByClause; }
        }

        public int MaxCount
        {
            get; set;
        }

        public override string ToString()
        {
            return ToQueryString();
        }

        /// <summary>
        /// Only the filter text is emitted; the order-by text reaches the searcher through the
        /// query context.
        /// </summary>
        public string ToQueryString()
        {
            var builder = new StringBuilder();

            // An empty where clause yields an empty string, so nothing is appended and the whole
            // result is empty.
            string filterString = WhereClause.ToQueryString();

            if (!string.IsNullOrEmpty(filterString))
            {
                builder.Append(filterString);
            }

            // This runs on every call, even when the filter is empty, and overwrites any earlier
            // OrderByString; code that reads the sort text from the context must call this method
            // first.
            _queryContext.OrderByString = OrderByClause.ToQueryString();

            return builder.ToString();
        }
    }

    internal class SelectList<TEntity, TResult>
        : FrameworkObject
    {
        private readonly QueryContext _queryContext;
        private readonly SelectExpression<TEntity, TResult> _selectExpression;
        private readonly List<DirectoryExpression> _selectExpressions;

        /// <summary>
        /// The constructor and its argument indexes are set together through SetConstructorInfo and
        /// stay null until then.
        /// </summary>
        private System.Reflection.ConstructorInfo _constructor;
        private int[] _constructorArgumentIndexes;

        public SelectList(
            QueryContext queryContext,
            SelectExpression<TEntity, TResult> selectExpression)
        {
            _queryContext = queryContext;
            _selectExpression = selectExpression;
            _selectExpressions = new List<DirectoryExpression>();
        }

        public bool Distinct
        {
            get; set;
        }

        /// <summary>
        /// TakeCount and SkipCount default to 0 and are only stored here.
        /// </summary>
        public int TakeCount { get; set; }
        public int SkipCount { get; set; }

        public System.Reflection.ConstructorInfo Constructor
        {
            get { return _constructor; }
        }

        public int[] ConstructorArgumentIndexes
        {
            get { return _constructorArgumentIndexes; }
        }

        public List<DirectoryExpression> SelectExpressions
        {
            get { return _selectExpressions; }
        }

        public Type SimpleType
        {
            get; set;
        }

        public SingleFunctionType? SingleFunction
        {
            get; set;
        }

        public void AddSelectExpression(DirectoryExpression directoryExpression)
        {
            _selectExpressions.AddIfNotNull(directoryExpression);
        }

        public void SetConstructorInfo(System.Reflection.ConstructorInfo constructor, int[] argumentIndexes)
        {
            _constructor = constructor;
            _constructorArgumentIndexes = argumentIndexes;
        }
    }

    internal class WhereClause
        : FrameworkObject, IQueryText
    {
        /// <summary>
        /// Holds the conditions that are combined with AND when the filter is built; only
        /// AddCondition adds to it.
        /// </summary>
        private readonly List<DirectoryExpression> _predicates 
            = new List<DirectoryExpression>();

        public WhereClause()
        {
        }

        public override string ToString()
        {
            return ToQueryString();
        }

        public string ToQueryString()
        {
            var builder = new StringBuilder();

            // With no conditions there is no filter at all, so empty text is returned.
            if (_predicates.Count == 0)
            {
                return string.Empty;
            }

            // When every condition is a boolean constant, they are folded with AND. For example,
            // true and true give the empty filter, while true and false give a filter that no
            // entry matches, because every directory object has an objectClass.
            if(_predicates.All(x => x is DirectoryConstantExpression && x.ExpressionType == typeof(bool)))
            {
                // Starts as null so the first constant seeds the result instead of being ANDed
                // with a default value.
                bool? result = null;

                foreach (var exp in _predicates)
                {
                    bool boolValue = (bool)((DirectoryConstantExpression)exp).Value;

                    if (result is null)
                    {
                        result = boolValue;
                    }
                    else
                    {
                        result &= boolValue;
                    }
                }

                // The list is non-empty here, so result is never null after the loop and one of
                // these two returns is always taken.
                if (result == true)
                {
                    return string.Empty;
                }
                else if (result == false)
                {
                    return "!(objectClass=*)";
                }
            }

            // A single condition is returned as its own text, with no & and no extra parentheses.
            if (_predicates.Count == 1)
            {
                return _predicates[0].ToQueryString();
            }

            // Two or more conditions become an LDAP AND: & followed by each condition in
            // parentheses, so a=1 and b=2 give &(a=1)(b=2). Skipped true constants leave the & in
            // place, so [true, a=1] gives &(a=1).
            builder.Append('&');

            foreach (var condition in _predicates)
            {
                // A true constant adds nothing to the AND, and a false one leaves nothing to match.
                if (condition is DirectoryConstantExpression { Value: true }) continue;
                if (condition is DirectoryConstantExpression { Value: false }) return "!(objectClass=*)";
                builder.Append('(');
                builder.Append(condition.ToQueryString());
                builder.Append(')');
            }

            return builder.ToString();
        }

        public void AddCondition(DirectoryExpression condition)
        {
            _predicates.InsertIfNotNull(0, condition);
        }
    }
}
