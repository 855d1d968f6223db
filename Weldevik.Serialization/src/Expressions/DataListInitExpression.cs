/*
 * Serializes a collection-initializer expression such as new List<int> { a, b } as its converted
 * constructor call plus its element initializers. It rebuilds the node with Expression.ListInit.
 * Each DataElementInit is turned back into an ElementInit through the same container as the
 * constructor call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataListInitExpression : DataExpression
    {
        [DataMember(Name = nameof(NewExpression))] private DataNewExpression _newExpression;
        [DataMember(Name = nameof(Initializers))] private DataElementInit[] _initializers;

        public DataListInitExpression(ListInitExpression listInitExpression, DataNewExpression newExpression, IEnumerable<DataElementInit> initializers) : base(
            listInitExpression)
        {
            _newExpression = newExpression;
            // Unlike the lambda constructor, this one does not guard against null, so a null
            // initializer sequence throws from ToArray.
            _initializers = initializers.ToArray();
        }

        internal DataListInitExpression()
        {
        }

        public DataNewExpression NewExpression => _newExpression;

        public DataElementInit[] Initializers => _initializers;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            // The child is asked for a NewExpression because ListInit accepts only a constructor
            // call; a null child makes ListInit throw.
            var newExpression = _newExpression?.GetSystemExpression<NewExpression>(container);
            var initializers = _initializers?.Select(x => x.GetSystemInstance<ElementInit>(container)).ToArray();
            return Expression.ListInit(newExpression, initializers);
        }
    }
}
