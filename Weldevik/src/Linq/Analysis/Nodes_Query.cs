/*
 * Defines one node class per query operator, each deriving from QueryableMethodNode. Each
 * constructor hands the base three things: the MethodCallExpression, the node for the query
 * source, and the call's remaining operand nodes built through MakeList in a fixed order. Each
 * class also keeps those operand nodes in read-only fields, so consumers can read them by role
 * rather than by position. Operators that combine two sequences expose the query source as Left
 * and the second sequence as Right, which means one node is reachable both there and through the
 * base. OfTypeNode and ReverseNode have no further operands and pass null instead of a list.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

/// <summary>
/// Operands reach MakeList in the order key selector, element selector, result selector, comparer.
/// The grouped source is held only by the base and has no property of its own here.
/// </summary>
internal class GroupNode : QueryableMethodNode
{
    private readonly ExpressionNode _keySelector;
    private readonly ExpressionNode _elementSelector;
    private readonly ExpressionNode _resultSelector;
    private readonly ExpressionNode _comparer;

    public GroupNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode keySelector, ExpressionNode elementSelector, ExpressionNode resultSelector, ExpressionNode comparer) 
        : base(methodCallExpression, querySource, MakeList(keySelector, elementSelector, resultSelector, comparer))
    {
        this._keySelector = keySelector;
        this._elementSelector = elementSelector;
        this._resultSelector = resultSelector;
        this._comparer = comparer;
    }

    public ExpressionNode KeySelector => _keySelector;
    public ExpressionNode ElementSelector => _elementSelector;
    public ExpressionNode ResultSelector => _resultSelector;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// A keyed intersection. MakeList receives the collection, then the key selector, then the
/// comparer; the query source itself is not in that list.
/// </summary>
internal class IntersectByNode : QueryableMethodNode
{
    private readonly ExpressionNode _left;
    private readonly ExpressionNode _right;
    private readonly ExpressionNode _keySelector;
    private readonly ExpressionNode _comparer;

    public IntersectByNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode collection, ExpressionNode keySelector, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(collection, keySelector, comparer))
    {
        // Left and the query source given to the base are the same node object, not a copy.
        this._left = querySource;
        this._right = collection;
        this._keySelector = keySelector;
        this._comparer = comparer;
    }

    public ExpressionNode Left => _left;
    public ExpressionNode Right => _right;
    public ExpressionNode KeySelector => _keySelector;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Same Left/Right layout as IntersectByNode but without a key selector. The operand list is the
/// collection followed by the comparer.
/// </summary>
internal class IntersectNode : QueryableMethodNode
{
    private readonly ExpressionNode _left;
    private readonly ExpressionNode _right;
    private readonly ExpressionNode _comparer;

    public IntersectNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode collection, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(collection, comparer))
    {
        this._left = querySource;
        this._right = collection;
        this._comparer = comparer;
    }

    public ExpressionNode Left => _left;
    public ExpressionNode Right => _right;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Outer is the query source. The other five operands go to MakeList in the order inner, outer key
/// selector, inner key selector, result selector, comparer.
/// </summary>
internal class JoinNode : QueryableMethodNode
{
    private readonly ExpressionNode _outer;
    private readonly ExpressionNode _inner;
    private readonly ExpressionNode _outerKeySelector;
    private readonly ExpressionNode _innerKeySelector;
    private readonly ExpressionNode _resultSelector;
    private readonly ExpressionNode _comparer;

    public JoinNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode inner, ExpressionNode outerKeySelector, ExpressionNode innerKeySelector, ExpressionNode resultSelector, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(inner, outerKeySelector, innerKeySelector, resultSelector, comparer))
    {
        // Outer aliases the query source node, as Left does in the set-operation nodes.
        this._outer = querySource;
        this._inner = inner;
        this._outerKeySelector = outerKeySelector;
        this._innerKeySelector = innerKeySelector;
        this._resultSelector = resultSelector;
        this._comparer = comparer;
    }

    public ExpressionNode Outer => _outer;
    public ExpressionNode Inner => _inner;
    public ExpressionNode OuterKeySelector => _outerKeySelector;
    public ExpressionNode InnerKeySelector => _innerKeySelector;
    public ExpressionNode ResultSelector => _resultSelector;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// The predicate is the only operand passed to the base, and Predicate returns that same node.
/// </summary>
internal class LastNode : QueryableMethodNode
{
    private readonly ExpressionNode _predicate;

    public LastNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode predicate) 
        : base(methodCallExpression, querySource, MakeList(predicate))
    {
        this._predicate = predicate;
    }

    public ExpressionNode Predicate => _predicate;
}

/// <summary>
/// Same shape as LastNode: a query source plus one predicate operand, exposed through Predicate.
/// </summary>
internal class LastOrDefaultNode : QueryableMethodNode
{
    private readonly ExpressionNode _predicate;

    public LastOrDefaultNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode predicate) 
        : base(methodCallExpression, querySource, MakeList(predicate))
    {
        this._predicate = predicate;
    }

    public ExpressionNode Predicate => _predicate;
}

/// <summary>
/// Holds the predicate for a 64-bit count. The base receives it as the only entry of the operand
/// list.
/// </summary>
internal class LongCountNode : QueryableMethodNode
{
    private readonly ExpressionNode _predicate;

    public LongCountNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode predicate) 
        : base(methodCallExpression, querySource, MakeList(predicate))
    {
        this._predicate = predicate;
    }

    public ExpressionNode Predicate => _predicate;
}

/// <summary>
/// MakeList receives the key selector first and the comparer second.
/// </summary>
internal class MaxByNode : QueryableMethodNode
{
    private readonly ExpressionNode _keySelector;
    private readonly ExpressionNode _comparer;

    public MaxByNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode keySelector, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(keySelector, comparer))
    {
        this._keySelector = keySelector;
        this._comparer = comparer;
    }

    public ExpressionNode KeySelector => _keySelector;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Here the first operand is called a selector, not a key selector as in MaxByNode. The list order
/// is selector, then comparer.
/// </summary>
internal class MaxNode : QueryableMethodNode
{
    private readonly ExpressionNode _selector;
    private readonly ExpressionNode _comparer;

    public MaxNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode selector, ExpressionNode comparer) 
        : base(methodCallExpression, querySource, MakeList(selector, comparer))
    {
        this._selector = selector;
        this._comparer = comparer;
    }

    public ExpressionNode Selector => _selector;  
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Mirrors MaxByNode: the key selector comes before the comparer in the operand list.
/// </summary>
internal class MinByNode : QueryableMethodNode
{
    private readonly ExpressionNode _keySelector;
    private readonly ExpressionNode _comparer;

    public MinByNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode keySelector, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(keySelector, comparer))
    {
        this._keySelector = keySelector;
        this._comparer = comparer;
    }

    public ExpressionNode KeySelector => _keySelector;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Mirrors MaxNode, with the selector first and the comparer second.
/// </summary>
internal class MinNode : QueryableMethodNode
{
    private readonly ExpressionNode _selector;
    private readonly ExpressionNode _comparer;

    public MinNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode selector, ExpressionNode comparer) 
        : base(methodCallExpression, querySource, MakeList(selector, comparer))
    {
        this._selector = selector;
        this._comparer = comparer;
    }

    public ExpressionNode Selector => _selector;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Passes null as the operand list, because the call carries only its source. Collection exposes
/// that same source node under another name.
/// </summary>
internal class OfTypeNode : QueryableMethodNode
{
    private readonly ExpressionNode _collection;

    public OfTypeNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource) 
        : base(methodCallExpression, querySource, null)
    {
        // Collection and the base's query source are one node object.
        _collection = querySource;
    }

    public ExpressionNode Collection => _collection;
}

/// <summary>
/// Keeps the key selector and an ordering comparer, in that list order. The field layout matches
/// OrderByNode, and only the class tells the two directions apart.
/// </summary>
internal class OrderByDescendingNode : QueryableMethodNode 
{
    private readonly ExpressionNode _keySelector;
    private readonly ExpressionNode _comparer;

    public OrderByDescendingNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode keySelector, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(keySelector, comparer))
    {
        this._keySelector = keySelector;
        this._comparer = comparer;
    }

    public ExpressionNode KeySelector => _keySelector;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Key selector first, comparer second. Consumers tell ascending from descending by the node class
/// alone, since the fields are identical.
/// </summary>
internal class OrderByNode : QueryableMethodNode
{
    private readonly ExpressionNode _keySelector;
    private readonly ExpressionNode _comparer;

    public OrderByNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode keySelector, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(keySelector, comparer))
    {
        this._keySelector = keySelector;
        this._comparer = comparer;
    }

    public ExpressionNode KeySelector => _keySelector;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Has no key selector, so the comparer is the only operand passed to the base.
/// </summary>
internal class OrderDescendingNode : QueryableMethodNode
{
    private readonly ExpressionNode _comparer;

    public OrderDescendingNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode comparer) 
        : base(methodCallExpression, querySource, MakeList(comparer))
    {
        this._comparer = comparer;
    }

    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Ascending counterpart of OrderDescendingNode, with the comparer as its single operand.
/// </summary>
internal class OrderNode : QueryableMethodNode
{
    private readonly ExpressionNode _comparer;

    public OrderNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode comparer) 
        : base(methodCallExpression, querySource, MakeList(comparer))
    {
        this._comparer = comparer;
    }

    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// The element to put in front of the sequence is an expression node, not an evaluated value.
/// </summary>
internal class PrependNode : QueryableMethodNode
{
    private readonly ExpressionNode _item;

    public PrependNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode item) 
        : base(methodCallExpression, querySource, MakeList(item))
    {
        this._item = item;
    }

    public ExpressionNode Item => _item;
}

/// <summary>
/// Keeps nothing beyond the base and gives the base a null operand list.
/// </summary>
internal class ReverseNode : QueryableMethodNode 
{
    public ReverseNode(MethodCallExpression methodCallExpression, ExpressionNode querySource) : base(methodCallExpression, querySource, null)
    {
    }
}

/// <summary>
/// MakeList receives the collection selector first and the result selector second, matching the
/// property order.
/// </summary>
internal class SelectManyNode : QueryableMethodNode
{
    private readonly ExpressionNode _selector;
    private readonly ExpressionNode _resultSelector;

    public SelectManyNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode selector, ExpressionNode resultSelector)
        : base(methodCallExpression, querySource, MakeList(selector, resultSelector))
    {
        this._selector = selector;
        this._resultSelector = resultSelector;
    }

    public ExpressionNode Selector => _selector;
    public ExpressionNode ResultSelector => _resultSelector;
}

/// <summary>
/// The projection node is the single operand and is also exposed as Selector.
/// </summary>
internal class SelectNode : QueryableMethodNode
{
    private readonly ExpressionNode _selector;

    public SelectNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode selector) 
        : base(methodCallExpression, querySource, MakeList(selector))
    {
        this._selector = selector;
    }

    public ExpressionNode Selector => _selector;
}

/// <summary>
/// Compares two sequences. Left is the query source and Right the collection; only the collection
/// and the comparer go into the operand list.
/// </summary>
internal class SequenceEqualNode : QueryableMethodNode
{
    private readonly ExpressionNode _left;
    private readonly ExpressionNode _right;
    private readonly ExpressionNode _comparer;

    public SequenceEqualNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode collection, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(collection, comparer))
    {
        // Left is the same node as the query source, so changes reachable through one are visible
        // through the other.
        _left = querySource;
        _right = collection;
        _comparer = comparer;
    }

    public ExpressionNode Left => _left;
    public ExpressionNode Right => _right;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Predicate-only node. Its layout is identical to LastNode, and only the class identifies the
/// operator.
/// </summary>
internal class SingleNode : QueryableMethodNode
{
    private readonly ExpressionNode _predicate;

    public SingleNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode predicate) 
        : base(methodCallExpression, querySource, MakeList(predicate))
    {
        this._predicate = predicate;
    }

    public ExpressionNode Predicate => _predicate;
}

/// <summary>
/// Same layout as SingleNode; the predicate is the single operand passed to the base.
/// </summary>
internal class SingleOrDefaultNode : QueryableMethodNode
{
    private readonly ExpressionNode _predicate;

    public SingleOrDefaultNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode predicate) 
        : base(methodCallExpression, querySource, MakeList(predicate))
    {
        this._predicate = predicate;
    }

    public ExpressionNode Predicate => _predicate;
}

/// <summary>
/// Count holds an expression node, not a number. Reading the actual count means inspecting that
/// node.
/// </summary>
internal class SkipLastNode : QueryableMethodNode
{
    private readonly ExpressionNode _count;

    public SkipLastNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode count) 
        : base(methodCallExpression, querySource, MakeList(count))
    {
        this._count = count;
    }

    public ExpressionNode Count => _count;
}

/// <summary>
/// The skip count is kept as a node and passed to the base as the only operand.
/// </summary>
internal class SkipNode : QueryableMethodNode
{
    private readonly ExpressionNode _count;

    public SkipNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode count) 
        : base(methodCallExpression, querySource, MakeList(count))
    {
        this._count = count;
    }

    public ExpressionNode Count => _count;
}

/// <summary>
/// Predicate node deciding how long to skip; it is the single entry in the operand list.
/// </summary>
internal class SkipWhileNode : QueryableMethodNode
{
    private readonly ExpressionNode _predicate;

    public SkipWhileNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode predicate) 
        : base(methodCallExpression, querySource, MakeList(predicate))
    {
        this._predicate = predicate;
    }

    public ExpressionNode Predicate => _predicate;
}

/// <summary>
/// Keeps only a selector operand. Unlike MaxNode and MinNode there is no comparer field.
/// </summary>
internal class SumNode : QueryableMethodNode 
{
    private readonly ExpressionNode _selector;

    public SumNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode selector) 
        : base(methodCallExpression, querySource, MakeList(selector))
    {
        this._selector = selector;
    }

    public ExpressionNode Selector => _selector;
}

/// <summary>
/// Like SkipLastNode, the count is an operand node passed to the base as the only list entry.
/// </summary>
internal class TakeLastNode : QueryableMethodNode
{
    private readonly ExpressionNode _count;

    public TakeLastNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode count) 
        : base(methodCallExpression, querySource, MakeList(count))
    {
        this._count = count;
    }

    public ExpressionNode Count => _count;
}

/// <summary>
/// Count is an expression node. Any constant value sits inside it and is not stored here as an
/// integer.
/// </summary>
internal class TakeNode : QueryableMethodNode
{
    private readonly ExpressionNode _count;

    public TakeNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode count) 
        : base(methodCallExpression, querySource, MakeList(count))
    {
        this._count = count;
    }

    public ExpressionNode Count => _count;
}

/// <summary>
/// Predicate-only node, laid out the same as SkipWhileNode.
/// </summary>
internal class TakeWhileNode : QueryableMethodNode
{
    private readonly ExpressionNode _predicate;

    public TakeWhileNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode predicate) 
        : base(methodCallExpression, querySource, MakeList(predicate))
    {
        this._predicate = predicate;
    }

    public ExpressionNode Predicate => _predicate;
}

/// <summary>
/// Secondary descending ordering. The key selector comes before the comparer in the operand list.
/// </summary>
internal class ThenByDescendingNode : QueryableMethodNode
{
    private readonly ExpressionNode _keySelector;
    private readonly ExpressionNode _comparer;

    public ThenByDescendingNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode keySelector, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(keySelector, comparer))
    {
        this._keySelector = keySelector;
        this._comparer = comparer;
    }

    public ExpressionNode KeySelector => _keySelector;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Same fields and operand order as ThenByDescendingNode; the class alone distinguishes the
/// direction.
/// </summary>
internal class ThenByNode : QueryableMethodNode
{
    private readonly ExpressionNode _keySelector;
    private readonly ExpressionNode _comparer;

    public ThenByNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode keySelector, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(keySelector, comparer))
    {
        this._keySelector = keySelector;
        this._comparer = comparer;
    }

    public ExpressionNode KeySelector => _keySelector;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Keyed union. Left is the query source and Right the collection; MakeList gets the collection,
/// key selector and comparer in that order.
/// </summary>
internal class UnionByNode : QueryableMethodNode
{
    private readonly ExpressionNode _left;
    private readonly ExpressionNode _right;
    private readonly ExpressionNode _keySelector;
    private readonly ExpressionNode _comparer;

    public UnionByNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode collection, ExpressionNode keySelector, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(collection, keySelector, comparer))
    {
        // Left and the base's query source refer to one node.
        this._left = querySource;
        this._right = collection;
        this._keySelector = keySelector;
        this._comparer = comparer;
    }

    public ExpressionNode Left => _left;
    public ExpressionNode Right => _right;
    public ExpressionNode KeySelector => _keySelector;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Union without a key selector. The operand list is the collection followed by the comparer.
/// </summary>
internal class UnionNode : QueryableMethodNode
{
    private readonly ExpressionNode _left;
    private readonly ExpressionNode _right;
    private readonly ExpressionNode _comparer;

    public UnionNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode collection, ExpressionNode comparer)
        : base(methodCallExpression, querySource, MakeList(collection, comparer))
    {
        this._left = querySource;
        this._right = collection;
        this._comparer = comparer;
    }

    public ExpressionNode Left => _left;
    public ExpressionNode Right => _right;
    public ExpressionNode Comparer => _comparer;
}

/// <summary>
/// Filtering node whose predicate is the single operand passed to the base.
/// </summary>
internal class WhereNode : QueryableMethodNode
{
    private readonly ExpressionNode _predicate;

    public WhereNode(MethodCallExpression methodCallExpression, 
        ExpressionNode querySource, ExpressionNode predicate) 
        : base(methodCallExpression, querySource, MakeList(predicate))
    {
        this._predicate = predicate;
    }

    public ExpressionNode Predicate => _predicate;
}

/// <summary>
/// Combines up to three sequences. Source1 is the query source, and MakeList receives the second
/// source, the third source and the result selector in that order.
/// </summary>
internal class ZipNode : QueryableMethodNode
{
    private readonly ExpressionNode _source1;
    private readonly ExpressionNode _source2;
    private readonly ExpressionNode _source3;
    private readonly ExpressionNode _resultSelector;

    public ZipNode(MethodCallExpression methodCallExpression,
        ExpressionNode querySource, ExpressionNode source2, ExpressionNode source3, ExpressionNode resultSelector)
        : base(methodCallExpression, querySource, MakeList(source2, source3, resultSelector))
    {
        // Source1 aliases the query source node rather than holding a separate operand.
        this._source1 = querySource;
        this._source2 = source2;
        this._source3 = source3;
        this._resultSelector = resultSelector;
    }

    public ExpressionNode Source1 => _source1;
    public ExpressionNode Source2 => _source2;
    public ExpressionNode Source3 => _source3;
    public ExpressionNode ResultSelector => _resultSelector;
}
