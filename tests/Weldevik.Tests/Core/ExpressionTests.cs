/*
 * Exercises the expression helpers of Weldevik.Linq with xUnit facts. The areas are reading and
 * writing along member paths of a nested Node, evaluating call arguments, composing predicates,
 * and building queries over in-memory lists. Two visitors are covered too: the operator hooks of
 * ExtendedExpressionVisitor and constant folding by OptimizingExpressionVisitor. Every fact builds
 * its own data, so the facts share no state and can run in any order. Fold makes a fresh visitor
 * with all optimizations on each call.
 */
using System.Linq.Expressions;
using Weldevik.Linq;

namespace Weldevik.Tests.Core;

public class ExpressionTests
{
    /// <summary>
    /// Node links to itself through Next so that paths of several steps can be built. Name is a
    /// field and Size a property, which lets the tests tell the two member kinds apart.
    /// </summary>
    public class Node { public string? Name; public int Size { get; set; } public Node? Next { get; set; } }

    /// <summary>
    /// Fold returns whatever node the optimizer produces, so callers cast it or check its node type
    /// themselves.
    /// </summary>
    private static Expression Fold(Expression e) => new OptimizingExpressionVisitor(ExpressionOptimizations.All).Visit(e);

    [Fact]
    public void ExpressionExtensions_ReadAndWriteAlongAMemberPath()
    {
        var node = new Node { Next = new Node { Name = "inner" } };
        Assert.Equal("inner", node.GetMemberValue(x => x.Next!.Name));
        node.SetMemberValue(x => x.Next!.Size, 5);
        Assert.Equal(5, node.Next!.Size);
        Assert.Equal("Size", node.GetMemberName(x => x.Next!.Size));
        // GetNavigationMembers lists the members from the root outwards, so x.Next.Next.Name
        // yields Next, Next, Name in that order.
        Assert.Equal(new[] { "Next", "Next", "Name" }, ((Expression<Func<Node, string?>>)(x => x.Next!.Next!.Name)).GetNavigationMembers().Select(m => m.Name));
        // The object? return type wraps Size in a boxing Convert, yet GetPropertyInfo still
        // reaches the property; the field Name on the next line gives null.
        Assert.Equal("Size", ((Expression<Func<Node, object?>>)(x => x.Size)).GetPropertyInfo()!.Name);
        Assert.Null(((Expression<Func<Node, object?>>)(x => x.Name)).GetPropertyInfo());
    }

    [Fact]
    public void ExpressionExtensions_NullPathsAndBadExpressions()
    {
        var node = new Node();
        // Next is null, so the path cannot be walked; the read yields the default of the member
        // type, 0 for int, instead of throwing.
        Assert.Equal(0, node.GetMemberValue(x => x.Next!.Size));
        Assert.Equal("d", node.GetMemberValue((Expression<Func<Node, string?>>)(x => x.Next!.Name), "d"));
        // Setting through a null link is dropped: Next is not created, as the following assert
        // shows.
        node.SetMemberValue(x => x.Next!.Size, 3);
        Assert.Null(node.Next);
        // A method call is not a member access, so GetMemberExpression returns null, while
        // GetMemberName throws for the same shape.
        Assert.Null(ExpressionExtensions.GetMemberExpression((Expression<Func<Node, string>>)(x => x.ToString()!)));
        Assert.ThrowsAny<Exception>(() => node.GetMemberName(x => x.ToString()));
        Assert.Throws<ArgumentNullException>(() => node.GetMemberValue((Expression<Func<Node, int>>)null!));
    }

    [Fact]
    public void TryEvaluateArguments_KeepsNullArgumentsInPlace()
    {
        string? missing = null;
        // missing is a captured local, so its argument is a closure field that must be evaluated;
        // the trailing null is a plain constant.
        Expression<Func<string>> call = () => string.Concat(missing, "b", null);
        Assert.True(((MethodCallExpression)call.Body).TryEvaluateArguments(out var values));
        // The array has one slot per argument in call order, nulls included, so each index matches
        // its parameter.
        Assert.Equal(new object?[] { null, "b", null }, values);
    }

    [Fact]
    public void PredicateBuilder_CombinesConditions()
    {
        var builder = new PredicateBuilder<Node>();
        // A builder with no conditions matches every item.
        Assert.True(builder.Matches(new Node()));
        // The chain groups left to right as (Size > 1 && Size < 5) || Name == "any". Size 3 passes
        // the first pair, while Size 9 fails it and passes only when Name is "any".
        builder.AndAlso(x => x.Size > 1).AndAlso(y => y.Size < 5).OrElse(z => z.Name == "any");
        Assert.True(builder.Matches(new Node { Size = 3 }) && builder.Matches(new Node { Size = 9, Name = "any" }));
        Assert.False(builder.Matches(new Node { Size = 9 }));
        // The lambdas name their parameter x, y and z, yet the combined predicate has a single
        // parameter, so every body is rebound to it.
        Assert.Single(builder.Predicate.Parameters);
        Assert.Throws<ArgumentNullException>(() => builder.Matches(null!));
    }

    [Fact]
    public void LinqExpressionExtensions_AndAlsoOrElse()
    {
        Expression<Func<int, bool>> positive = x => x > 0, even = x => x % 2 == 0;
        var both = positive.AndAlso(even).Compile();
        var either = positive.OrElse(even).Compile();
        // 2 is positive and even, and 3 is positive but odd. For OrElse, -2 passes because it is
        // even, and -3 fails both checks.
        Assert.Equal((true, false, true, false), (both(2), both(3), either(-2), either(-3)));
        // A null left side is not combined: AndAlso hands back the right expression itself.
        Assert.Same(even, ((Expression<Func<int, bool>>)null!).AndAlso(even));
    }

    [Fact]
    public void QueryBuilder_ComposesFilterOrderPagingAndDistinct()
    {
        // i % 4 gives n1..n10 the sizes 1,2,3,0,1,2,3,0,1,2.
        var data = Enumerable.Range(1, 10).Select(i => new Node { Size = i % 4, Name = "n" + i }).ToList();
        // Size > 0 drops n4 and n8. Descending Size, then Name as a tie-break, orders the rest as
        // n3,n7,n10,n2,n6,n1,n5,n9. Page(1, 3) skips three and takes three, giving n2,n6,n1. So
        // pages count from zero, and the second OrderBy acts as a then-by.
        var query = new QueryBuilder<Node>().Where(n => n.Size > 0).OrderByDescending(n => n.Size).OrderBy(n => n.Name).Page(1, 3);
        Assert.Equal(new[] { "n2", "n6", "n1" }, query.CreateQuery(data).Select(n => n.Name));
        // Distinct with a key keeps one item per Size, so 1, 2, 3 remain after ordering.
        Assert.Equal(new[] { 1, 2, 3 }, new QueryBuilder<Node>().Where(n => n.Size > 0).OrderBy(n => n.Size).Distinct(n => n.Size)
            .ApplyTo(data.AsQueryable()).Select(n => n.Size));
        // A negative Skip and a Take of zero leave the sequence whole, and plain Distinct keeps
        // all ten Node references, hence 10.
        Assert.Equal(10, new QueryBuilder<Node>().Skip(-1).Take(0).Distinct().CreateQuery(data).Count());
        Assert.Equal(new[] { 3, 4 }, new QueryBuilder<int>().Skip(2).Take(2).CreateQuery(Enumerable.Range(1, 9)));
        // A parameter may have no name.
        var nameless = Expression.Parameter(typeof(Node));
        var bySize = Expression.Lambda<Func<Node, int>>(Expression.PropertyOrField(nameless, nameof(Node.Size)), nameless);
        // Only n4 and n8 have Size 0, so ascending order puts them first, in source order.
        Assert.Equal(new[] { "n4", "n8" }, new QueryBuilder<Node>().OrderBy(bySize).Take(2).CreateQuery(data).Select(n => n.Name));
    }

    /// <summary>
    /// Counts hook hits on the way through; calling base keeps the default traversal, so calls
    /// nested inside a predicate are still reached.
    /// </summary>
    private class WhereCounter() : ExtendedExpressionVisitor
    {
        public int Wheres, Sums;
        protected override Expression VisitQueryableWhere(MethodCallExpression node) { Wheres++; return base.VisitQueryableWhere(node); }
        protected override Expression VisitEnumerableSum(MethodCallExpression node) { Sums++; return base.VisitEnumerableSum(node); }
    }

    /// <summary>
    /// The base receives a factory, so any query operator without an override throws the exception
    /// it builds. The Where override returns its node without calling base.
    /// </summary>
    private class Rejecting() : ExtendedExpressionVisitor(call => new NotSupportedException(call.Method.Name))
    {
        protected override Expression VisitQueryableWhere(MethodCallExpression node) => node;
    }

    [Fact]
    public void ExtendedExpressionVisitor_DispatchesOperatorsToHooks()
    {
        var source = new int[0].AsQueryable();
        // The first predicate holds an Enumerable.Sum, so the tree has two Where calls, one Sum
        // and a Select that WhereCounter does not hook.
        var query = source.Where(x => new[] { x }.Sum() > 0).Where(x => x > 1).Select(x => x);
        var counter = new WhereCounter();
        // No hook changes anything, so the visitor returns the very same tree instance.
        Assert.Same(query.Expression, counter.Visit(query.Expression));
        Assert.Equal((2, 1), (counter.Wheres, counter.Sums));
        // A query made only of Where passes Rejecting and comes back as the same node type.
        Assert.Same(source.Where(x => x > 0).Expression.GetType(), new Rejecting().Visit(source.Where(x => x > 0).Expression).GetType());
        // Select has no override in Rejecting, so the factory's exception surfaces, carrying the
        // method name as its message.
        Assert.Equal("Select", Assert.Throws<NotSupportedException>(() => new Rejecting().Visit(query.Expression)).Message);
    }

    [Fact]
    public void OptimizingVisitor_FoldsConstantsAndKeepsParameters()
    {
        // 1 + 2 * 3 folds bottom up to a single constant 7.
        var folded = Fold(Expression.Add(Expression.Constant(1), Expression.Multiply(Expression.Constant(2), Expression.Constant(3))));
        Assert.Equal(7, Assert.IsAssignableFrom<ConstantExpression>(folded).Value);
        var holder = new Node { Size = 4 };
        Expression<Func<int, int>> withParameter = x => x + holder.Size + "ab".Length;
        // holder.Size (4) and "ab".Length (2) have no parameter and fold, while x stays a
        // parameter, so x = 1 gives 1 + 4 + 2 = 7.
        var lambda = (Expression<Func<int, int>>)Fold(withParameter);
        Assert.Equal(7, lambda.Compile()(1));
        // Default(string) becomes a Constant node that keeps the type string.
        var defaulted = Fold(Expression.Default(typeof(string)));
        Assert.Equal((ExpressionType.Constant, typeof(string)), (defaulted.NodeType, defaulted.Type));
    }

    [Fact]
    public void OptimizingVisitor_KeepsTheNodeTypeOfFoldedConversionsAndNulls()
    {
        // A folded Convert keeps its target type, so the constant holds 5L as a long, not the int
        // 5.
        var widened = Fold(Expression.Convert(Expression.Constant(5), typeof(long)));
        Assert.Equal((typeof(long), (object)5L), (widened.Type, ((ConstantExpression)widened).Value));
        int i = 5;
        // The cast applies to i before dividing, so folding must give 5 / 2.0 = 2.5, not the
        // integer 2.
        Expression<Func<double>> half = () => (double)i / 2;
        Assert.Equal(2.5, ((Expression<Func<double>>)Fold(half)).Compile()());
        int? a = null, b = 1;
        // Lifted int? addition with a null operand is null, so the folded comparison with null
        // must stay true.
        Expression<Func<bool>> isNull = () => (a + b) == null;
        Assert.True(((Expression<Func<bool>>)Fold(isNull)).Compile()());
    }
}
