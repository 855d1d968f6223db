using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

/// <summary>
/// Base of every analysis node; it keeps the expression's type and node type, and links parent and
/// children.
/// </summary>
internal abstract class ExpressionNode : ExpressionObject
{
    private readonly Type _type;
    private readonly ExpressionType _nodeType;
    private readonly bool _isCompilerGeneratedType;
    private ExpressionNode _parent;
    private readonly List<ExpressionNode> _children = new List<ExpressionNode>();

    protected ExpressionNode(Expression expression)
    {
        _type = expression.Type;
        _nodeType = expression.NodeType;
        _isCompilerGeneratedType = _type.IsCompilerGenerated();
    }

    public Type Type => _type;
    public ExpressionType NodeType => _nodeType;
    public bool IsCompilerGeneratedType => _isCompilerGeneratedType;
    public ExpressionNode Parent => _parent;
    public List<ExpressionNode> Children => _children;
   
    /// <summary>
    /// Optimize the tree of Expression Nodes that derive from this node and return the new root.
    /// </summary>
    public ExpressionNode Optimize()
    {
        return OptimizeCore();
    }

    /// <summary>
    /// Optimize the tree of Expression Nodes that derive from this node and return the new root.
    /// </summary>
    /// <returns>The new root Expression Node.</returns>
    /// <remarks>
    /// <para>This method is intended to be overridden by node classes that want to optimize,
    /// restructure, rewrite, eliminate or otherwise tweak the Expression Tree structure in any way.</para>
    /// </remarks>
    protected virtual ExpressionNode OptimizeCore()
    {
        return this;
    }

    protected void AddChildren<T>(params T[] children) where T : ExpressionNode
    {
        AddChildren((IEnumerable<T>)children);
    }

    protected void AddChildren<T>(IEnumerable<T> children) where T : ExpressionNode
    {
        if (children == null)
        {
            return;
        }

        foreach (T child in children)
        {
            // Null children are skipped, so optional arguments that were absent never appear in
            // Children.
            if (child != null)
            {
                child.SetParent(this);
            }
        }
    }

    private void SetParent(ExpressionNode parent)
    {
        // A node is first removed from its old parent, so it belongs to only one parent at a time.
        _parent?._children.Remove(this);

        _parent = parent;

        // The contains check prevents duplicates when the same child is added twice.
        if (_parent != null && !_parent._children.Contains(this))
        {
            _parent._children.Add(this);
        }
    }
}
