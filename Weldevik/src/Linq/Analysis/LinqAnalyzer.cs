/*
 * Converts a LINQ expression tree, or the expression behind an IQueryable, into a parallel tree of
 * ExpressionNode objects. Each override that builds a node first visits its children and pops the
 * node each child left on a shared stack, then pushes one node for itself, so after a complete
 * visit the root is the node left to pop. Calls declared on Enumerable or Queryable are handed to
 * the base visitor's VisitEnumerable and VisitQueryable, and the VisitQueryable overrides here
 * build one node per operator, naming each argument by its position. Parameters are shared through
 * a cache, and on the IQueryable path query-method nodes are also recorded on the wrapping
 * QueryableNode.
 */
using Weldevik.Internal;
using System.Linq;
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

/// <summary>
/// Holds a node stack and a parameter cache as instance state; CreateTreeCore clears the stack at
/// the start of each run, but the parameter cache is never cleared, so it carries over between
/// CreateTree calls on the same instance.
/// </summary>
internal class LinqAnalyzer : ExtendedExpressionVisitor
{
    /// <summary>
    /// Set only by the expression constructor; when non-null, CreateTree uses it and ignores
    /// _queryable.
    /// </summary>
    private readonly Expression? _expression;
    /// <summary>
    /// Set only by the IQueryable constructor; its Expression property is the tree that gets
    /// visited.
    /// </summary>
    private readonly IQueryable? _queryable;
    /// <summary>
    /// When not None, CreateTreeCore first rewrites the input with OptimizingExpressionVisitor
    /// using these flags, so the node tree mirrors the rewritten expression rather than the one
    /// passed in.
    /// </summary>
    private readonly ExpressionOptimizations _expressionOptimizations;
    /// <summary>
    /// Assigned only on the IQueryable path, before the visit starts, so that Push can append
    /// query-method nodes to its QueryChain; it stays null for a bare expression, which makes that
    /// append a no-op.
    /// </summary>
    private QueryableNode? _queryableNode;
    /// <summary>
    /// Working stack: each override in this class that builds a node pushes exactly one, and
    /// parents pop one per child in the order they visited them.
    /// </summary>
    private readonly Stack<ExpressionNode> _nodeStack = new Stack<ExpressionNode>();
    /// <summary>
    /// Maps each ParameterExpression instance to one ParameterNode, so a lambda's declared
    /// parameter and every use of it in the body resolve to the same node. Keys compare by
    /// reference, since ParameterExpression does not override equality.
    /// </summary>
    private readonly Dictionary<ParameterExpression, ParameterNode> _parameterCache = new();

    /// <summary>
    /// Builds an analyzer for a bare expression; CreateTree then returns the root node directly,
    /// without a QueryableNode wrapper.
    /// </summary>
    public LinqAnalyzer(Expression expression, ExpressionOptimizations expressionOptimizations)
    {
        _expression = expression;
        _expressionOptimizations = expressionOptimizations;
    }

    /// <summary>
    /// Builds an analyzer for a query; CreateTree then returns a QueryableNode that wraps the node
    /// tree of queryable.Expression.
    /// </summary>
    public LinqAnalyzer(IQueryable queryable, ExpressionOptimizations expressionOptimizations)
    {
        _queryable = queryable;
        _expressionOptimizations = expressionOptimizations;
    }

    public Logger Logger { get; set; } = default!;

    /// <summary>
    /// Returns the node tree for whichever input the constructor stored. On the queryable path the
    /// QueryableNode is created before the visit so its QueryChain fills during it, and its
    /// Expression is set afterwards from the popped root.
    /// </summary>
    public ExpressionObject CreateTree()
    {
        if (_expression is not null)
        {
            return CreateTreeCore(_expression);
        }
        else if (_queryable is not null)
        {
            // Must come before CreateTreeCore, because Push records query-method nodes only while
            // _queryableNode is non-null.
            _queryableNode = new QueryableNode(_queryable);
            var expressionNode = CreateTreeCore(_queryable.Expression);
            _queryableNode.Expression = expressionNode;

            return _queryableNode;
        }
        else
        {
            // Reached when the constructor was given null, since neither input field is then set.
            throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Runs one full visit and returns the root node. Clearing first drops any nodes an earlier
    /// visit that threw left behind; if a visit leaves more than one node, only the top one is
    /// returned and the rest stay until the next call clears them.
    /// </summary>
    private ExpressionNode CreateTreeCore(Expression expression)
    {
        _nodeStack.Clear();

        // With optimizations set to None the original tree is visited as it is.
        if (_expressionOptimizations != ExpressionOptimizations.None)
        {
            expression = new OptimizingExpressionVisitor(_expressionOptimizations).Visit(expression);
        }

        // The returned expression is ignored; the result of the visit lives on the stack.
        Visit(expression);

        // Pop throws "Stack is empty." if the visit of the root pushed nothing.
        return Pop();
    }

    /// <summary>
    /// Left is visited and popped before Right, so each pop takes the node its own visit pushed.
    /// The optional Conversion lambda of the BinaryExpression is not visited.
    /// </summary>
    protected override Expression VisitBinary(BinaryExpression node)
    {
        var left = VisitAndPop(node.Left);
        var right = VisitAndPop(node.Right);

        Push(new BinaryNode(node, left, right));

        return node;
    }

    protected override Expression VisitBlock(BlockExpression node)
    {
        // Both lists come from the sequence overload of VisitAndPop, which visits lazily: each
        // element is visited and popped only when the sequence is enumerated. The Cast holds
        // because VisitParameter always pushes a ParameterNode.
        var variables = VisitAndPop(node.Variables).Cast<ParameterNode>();
        var expressions = VisitAndPop(node.Expressions);

        Push(new BlockNode(node, variables, expressions));

        return node;
    }

    /// <summary>
    /// VisitTry reads its handlers directly and does not call this method; if a catch block is
    /// routed here, analysis stops with InvalidOperationException.
    /// </summary>
    protected override CatchBlock VisitCatchBlock(CatchBlock node)
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Test, IfTrue and IfFalse are visited and popped in that order, each pop returning the node
    /// of the part just visited.
    /// </summary>
    protected override Expression VisitConditional(ConditionalExpression node)
    {
        var test = VisitAndPop(node.Test);
        var ifTrue = VisitAndPop(node.IfTrue);
        var ifFalse = VisitAndPop(node.IfFalse);

        Push(new ConditionalNode(node, test, ifTrue, ifFalse));

        return node;
    }

    /// <summary>
    /// A leaf: it pushes a node without popping anything.
    /// </summary>
    protected override Expression VisitConstant(ConstantExpression node)
    {
        Push(new ConstantNode(node));

        return node;
    }

    protected override Expression VisitDebugInfo(DebugInfoExpression node)
    {
        Push(new DebugInfoNode(node));

        return node;
    }

    protected override Expression VisitDefault(DefaultExpression node)
    {
        Push(new DefaultNode(node));

        return node;
    }

    /// <summary>
    /// The arguments are visited lazily through the sequence overload of VisitAndPop; the call-site
    /// binder is not visited.
    /// </summary>
    protected override Expression VisitDynamic(DynamicExpression node)
    {
        var arguments = VisitAndPop(node.Arguments);

        Push(new DynamicNode(node, arguments));

        return node;
    }

    /// <summary>
    /// VisitListInit and CreateDataMemberBinding read AddMethod and Arguments of each initializer
    /// directly, so this override is not used by them; reaching it throws.
    /// </summary>
    protected override ElementInit VisitElementInit(ElementInit node)
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Extension nodes are neither reduced nor descended into, so none of their children reach the
    /// stack.
    /// </summary>
    protected override Expression VisitExtension(Expression node)
    {
        Push(new ExtensionNode(node));

        return node;
    }

    protected override Expression VisitGoto(GotoExpression node)
    {
        // The jump target is not visited (VisitLabelTarget would throw); only an optional value,
        // as in a return that carries a result, is visited. A goto with no value gives null.
        var value = node.Value is not null ? VisitAndPop(node.Value) : null;

        Push(new GotoNode(node, value));

        return node;
    }

    protected override Expression VisitIndex(IndexExpression node)
    {
        // Object may be null; the IndexNode then receives null for it. The object is visited
        // eagerly, the arguments lazily.
        var @object = node.Object is not null ? VisitAndPop(node.Object) : null;
        var arguments = VisitAndPop(node.Arguments);

        Push(new IndexNode(node, @object, arguments));

        return node;
    }

    protected override Expression VisitInvocation(InvocationExpression node)
    {
        // The invoked expression is visited and popped before the argument sequence is created;
        // the arguments are visited lazily.
        var expression = VisitAndPop(node.Expression);
        var arguments = VisitAndPop(node.Arguments);

        Push(new InvocationNode(node, expression, arguments!));

        return node;
    }

    protected override Expression VisitLabel(LabelExpression node)
    {
        // The label target is not visited; only DefaultValue, the value the label yields when
        // reached by falling through, and only when present.
        var defaultValue = node.DefaultValue is not null ? VisitAndPop(node.DefaultValue) : null;

        Push(new LabelNode(node, defaultValue));

        return node;
    }

    /// <summary>
    /// VisitGoto and VisitLabel never visit their targets; if a label target is routed here,
    /// analysis throws.
    /// </summary>
    protected override LabelTarget VisitLabelTarget(LabelTarget node)
    {
        throw new InvalidOperationException();
    }

    protected override Expression VisitLambda<T>(Expression<T> node)
    {
        // The body is visited before the parameters. Both resolve parameters through
        // _parameterCache, so a parameter used in the body and the same parameter in the list
        // become one ParameterNode, whichever is visited first. The parameter list is lazy, and
        // its Cast relies on VisitParameter pushing a ParameterNode.
        var body = VisitAndPop(node.Body);
        var parameters = VisitAndPop(node.Parameters).Cast<ParameterNode>();

        Push(new LambdaNode(node, body, parameters));

        return node;
    }

    protected override Expression VisitListInit(ListInitExpression node)
    {
        // The cast holds because VisitNew pushes a NewNode; any other node type for the
        // NewExpression would throw InvalidCastException here.
        var newNode = (NewNode)VisitAndPop(node.NewExpression);
        var initializers = new List<ElementInitInfo>();

        // Initializers are collected eagerly into a list, but each one's argument sequence is lazy
        // and is visited only when read.
        foreach (var initializer in node.Initializers)
        {
            var addMethod = initializer.AddMethod;
            var arguments = VisitAndPop(initializer.Arguments);

            initializers.Add(new ElementInitInfo(addMethod, arguments));
        }

        Push(new ListInitNode(node, newNode, initializers));

        return node;
    }

    protected override Expression VisitLoop(LoopExpression node)
    {
        // The break and continue labels are not visited; only the body.
        var body = VisitAndPop(node.Body);

        Push(new LoopNode(node, body));

        return node;
    }

    protected override Expression VisitMember(MemberExpression node)
    {
        // Expression is null for a static field or property, and the MemberNode then receives
        // null.
        var expression = node.Expression is not null ? VisitAndPop(node.Expression) : null;

        Push(new MemberNode(node, expression));

        return node;
    }

    /// <summary>
    /// Member bindings are handled by CreateDataMemberBinding, which switches on the concrete
    /// binding type, so this override throws if reached.
    /// </summary>
    protected override MemberAssignment VisitMemberAssignment(MemberAssignment node)
    {
        throw new InvalidOperationException();
    }

    protected override MemberBinding VisitMemberBinding(MemberBinding node)
    {
        throw new InvalidOperationException();
    }

    protected override Expression VisitMemberInit(MemberInitExpression node)
    {
        var newNode = VisitAndPop(node.NewExpression);
        // A lazy Select: CreateDataMemberBinding, and the visits it makes, run only when the
        // sequence is enumerated, after newNode has already been popped.
        var bindings = node.Bindings.Select(CreateDataMemberBinding);

        Push(new MemberInitNode(node, newNode, bindings!));

        return node;
    }

    /// <summary>
    /// List bindings are built inside CreateDataMemberBinding; this path throws.
    /// </summary>
    protected override MemberListBinding VisitMemberListBinding(MemberListBinding node)
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Nested member bindings are built inside CreateDataMemberBinding; this path throws.
    /// </summary>
    protected override MemberMemberBinding VisitMemberMemberBinding(MemberMemberBinding node)
    {
        throw new InvalidOperationException();
    }

    protected override Expression VisitMethodCall(MethodCallExpression node)
    {
        // Calls declared on Enumerable or Queryable go to the base visitor's VisitEnumerable and
        // VisitQueryable and get no MethodCallNode here; any other method becomes a general
        // MethodCallNode.
        if (node.Method.DeclaringType == typeof(Enumerable))
            return VisitEnumerable(node);
        if (node.Method.DeclaringType == typeof(Queryable))
            return VisitQueryable(node);

        // For a static method Object is null, and that null is passed on to MethodCallNode despite
        // the null-forgiving operator.
        var @object = node.Object is not null ? VisitAndPop(node.Object) : null;
        var arguments = VisitAndPop(node.Arguments);

        Push(new MethodCallNode(node, @object!, arguments!));

        return node;
    }

    protected override Expression VisitNew(NewExpression node)
    {
        // Constructor arguments are visited lazily; a parameterless NewExpression gives an empty
        // sequence.
        var arguments = VisitAndPop(node.Arguments);

        Push(new NewNode(node, arguments));

        return node;
    }

    protected override Expression VisitNewArray(NewArrayExpression node)
    {
        var expressions = VisitAndPop(node.Expressions);

        Push(new NewArrayNode(node, expressions));

        return node;
    }

    protected override Expression VisitParameter(ParameterExpression node)
    {
        // Does not create a node per occurrence: every reference to the same ParameterExpression
        // pushes the cached ParameterNode, so one ParameterNode object can appear at several
        // places in the tree.
        var parameterNode = GetParameterNode(node);
        Push(parameterNode);

        return node;
    }

    protected override Expression VisitRuntimeVariables(RuntimeVariablesExpression node)
    {
        // The Cast relies on VisitParameter pushing a ParameterNode for each variable; the
        // variables are visited lazily.
        var variables = VisitAndPop(node.Variables).Cast<ParameterNode>();

        Push(new RuntimeVariablesNode(node, variables));

        return node;
    }

    protected override Expression VisitSwitch(SwitchExpression node)
    {
        // Visit order is switch value, then default body, then each case's body; each case's test
        // values are a lazy sequence visited when read. The comparison method is not visited.
        var switchValue = VisitAndPop(node.SwitchValue);
        var defaultBody = node.DefaultBody is not null ? VisitAndPop(node.DefaultBody) : null;
        var cases = new List<SwitchCaseInfo>();

        foreach (var @case in node.Cases)
        {
            var body = VisitAndPop(@case.Body);
            var testValues = VisitAndPop(@case.TestValues);

            cases.Add(new SwitchCaseInfo(body, testValues));
        }

        Push(new SwitchNode(node, switchValue, defaultBody, cases));

        return node;
    }

    /// <summary>
    /// VisitSwitch reads cases directly and does not call this method; reaching it throws.
    /// </summary>
    protected override SwitchCase VisitSwitchCase(SwitchCase node)
    {
        throw new InvalidOperationException();
    }

    protected override Expression VisitTry(TryExpression node)
    {
        // Body, finally and fault are visited in that order, then each handler in declaration
        // order.
        var body = VisitAndPop(node.Body);
        var finallyBlock = node.Finally is not null ? VisitAndPop(node.Finally) : null;
        var faultBlock = node.Fault is not null ? VisitAndPop(node.Fault) : null;
        var handlers = new List<CatchBlockInfo>();

        foreach (var handler in node.Handlers)
        {
            // Test is the caught exception Type, stored as it is rather than visited.
            var type = handler.Test;
            // A catch variable, as in catch (Exception e), resolves through the parameter cache,
            // so references to it inside the body and filter share the same ParameterNode.
            var variable = handler.Variable is not null ? (ParameterNode)VisitAndPop(handler.Variable) : null;
            var catchBody = VisitAndPop(handler.Body);
            // Filter is the when-clause of the handler; null when the handler has none.
            var filter = handler.Filter is not null ? VisitAndPop(handler.Filter) : null;

            handlers.Add(new CatchBlockInfo(type, variable, catchBody, filter));
        }

        Push(new TryNode(node, body, finallyBlock, faultBlock, handlers));

        return node;
    }

    protected override Expression VisitTypeBinary(TypeBinaryExpression node)
    {
        var expression = VisitAndPop(node.Expression);

        Push(new TypeBinaryNode(node, expression));

        return node;
    }

    protected override Expression VisitUnary(UnaryExpression node)
    {
        var operand = VisitAndPop(node.Operand);

        Push(new UnaryNode(node, operand));

        return node;
    }

    /// <summary>
    /// Lookup then add: the first time a parameter instance is seen it gets a new node, and every
    /// later lookup returns that same object.
    /// </summary>
    private ParameterNode GetParameterNode(ParameterExpression parameterExpression)
    {
        if (!_parameterCache.TryGetValue(parameterExpression, out var parameterNode))
        {
            parameterNode = new ParameterNode(parameterExpression);
            _parameterCache.Add(parameterExpression, parameterNode);
        }

        return parameterNode;
    }

    /// <summary>
    /// Every node goes on the stack; a QueryableMethodNode is also appended to QueryChain when
    /// analysing an IQueryable. Because operator overrides push after popping their source,
    /// x.Where(p).Select(s) appends the Where node before the Select node, provided both are
    /// QueryableMethodNode. Such nodes pushed anywhere in the tree, inside a lambda for example, go
    /// into the same chain.
    /// </summary>
    private void Push<T>(T node) where T : ExpressionNode
    {
        _nodeStack.Push(node);

        if (node is QueryableMethodNode queryableMethodNode)
        {
            _queryableNode?.QueryChain.Add(queryableMethodNode);
        }
    }

    /// <summary>
    /// An empty stack here means a child visit returned without pushing a node.
    /// </summary>
    private ExpressionNode Pop()
    {
        if (_nodeStack.Count == 0)
        {
            throw new InvalidOperationException("Stack is empty.");
        }

        return _nodeStack.Pop();
    }

    /// <summary>
    /// The core step of the stack discipline: the node popped right after Visit is the one that
    /// visit pushed, provided each visit leaves exactly one net node.
    /// </summary>
    private ExpressionNode VisitAndPop(Expression node)
    {
        Visit(node);

        return Pop();
    }

    /// <summary>
    /// Returns a deferred Select, so nothing is visited here. Each element is visited and popped
    /// when the result is enumerated, and enumerating twice visits twice, creating new node objects
    /// for everything except cached parameters. A null collection gives an empty array.
    /// </summary>
    private IEnumerable<ExpressionNode> VisitAndPop(IEnumerable<Expression> nodes)
    {
        if (nodes is null)
        {
            return Array.Empty<ExpressionNode>();
        }

        return nodes.Select(VisitAndPop);
    }

    /// <summary>
    /// Turns one member binding into an info object, visiting what it holds. An assignment visits
    /// its value expression immediately, a list binding builds initializers whose arguments are
    /// lazy, and a nested binding recurses lazily. Any other MemberBinding subtype throws
    /// NotSupportedException with the type name.
    /// </summary>
    private MemberBindingInfo CreateDataMemberBinding(MemberBinding binding)
    {
        if (binding is MemberAssignment memberAssignment)
        {
            var expressionNode = VisitAndPop(memberAssignment.Expression);

            return new MemberAssignmentInfo(memberAssignment, expressionNode);
        }
        else if (binding is MemberListBinding memberListBinding)
        {
            var initializers = new List<ElementInitInfo>();

            foreach (var initializer in memberListBinding.Initializers)
            {
                var addMethod = initializer.AddMethod;
                // Select over Arguments is lazy here as well; the arguments are visited when the
                // ElementInitInfo's sequence is enumerated.
                var arguments = initializer.Arguments.Select(VisitAndPop);

                initializers.Add(new ElementInitInfo(addMethod, arguments));
            }

            return new MemberListBindingInfo(memberListBinding, initializers);
        }
        else if (binding is MemberMemberBinding memberMemberBinding)
        {
            // Handles nested initializers such as new A { B = { X = 1 } }, mapping each inner
            // binding through this same method when enumerated.
            var bindings = memberMemberBinding.Bindings.Select(CreateDataMemberBinding);

            return new MemberMemberBindingInfo(memberMemberBinding, bindings);
        }
        else
        {
            throw new NotSupportedException(binding.GetType().FullName);
        }
    }

    /// <summary>
    /// Arguments[0] is the source; the rest are visited eagerly with ToList and assigned by count:
    /// one means func only, two means seed and func, three means seed, func and result selector.
    /// For Aggregate(0, (a, x) =&gt; a + x) there are two arguments after the source, so seed is
    /// the node for the constant 0 and func is the lambda node. Any other count leaves all three
    /// null.
    /// </summary>
    protected override Expression VisitQueryableAggregate(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        ExpressionNode? func = null;
        ExpressionNode? resultFunc = null;
        ExpressionNode? seed = null;
        var arguments = node.Arguments.Skip(1).Select(VisitAndPop).ToList();

        if (arguments.Count == 3)
        {
            seed = arguments[0];
            func = arguments[1];
            resultFunc = arguments[2];
        }
        else if (arguments.Count == 2)
        {
            seed = arguments[0];
            func = arguments[1];
        }
        else if (arguments.Count == 1)
        {
            func = arguments[0];
        }

        Push(new AggregateNode(node, source, func, seed, resultFunc));

        return node;
    }

    protected override Expression VisitQueryableAll(MethodCallExpression node)
    {
        // Both the source and the predicate are required arguments here.
        var source = VisitAndPop(node.Arguments[0]);
        var predicate = VisitAndPop(node.Arguments[1]);

        Push(new AllNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableAny(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // Any() has only the source; Any(predicate) adds Arguments[1], and without it the
        // predicate is null.
        var predicate = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new AnyNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableAsQueryable(MethodCallExpression node)
    {
        // Pushes nothing itself; what the parent pops is whatever base.VisitQueryableAsQueryable
        // leaves on the stack.
        base.VisitQueryableAsQueryable(node);

        return node;
    }

    protected override Expression VisitQueryableAverage(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // A selector is present only in overloads with a second argument; otherwise selector is
        // null.
        var selector = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new AverageNode(node, source, selector));

        return node;
    }

    protected override Expression VisitQueryableCast(MethodCallExpression node)
    {
        // Cast and OfType carry their target type as a generic method argument, not an expression
        // argument, so only the source is visited.
        var source = VisitAndPop(node.Arguments[0]);

        Push(new CastNode(node, source));

        return node;
    }

    protected override Expression VisitQueryableConcat(MethodCallExpression node)
    {
        var first = VisitAndPop(node.Arguments[0]);
        var second = VisitAndPop(node.Arguments[1]);
        // A third argument, when present, is visited and stored as the comparer.
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new ConcatNode(node, first, second, comparer));

        return node;
    }

    protected override Expression VisitQueryableContains(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // The item at index 1 is required; an optional comparer follows at index 2.
        var item = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new ContainsNode(node, source, item, comparer));

        return node;
    }

    protected override Expression VisitQueryableCount(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // Same optional-predicate pattern as Any: index 1 when present, else null.
        var predicate = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new CountNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableDefaultIfEmpty(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // The default value at index 1 is optional; without it the node gets null.
        var defaultValue = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new DefaultIfEmptyNode(node, source, defaultValue));

        return node;
    }

    protected override Expression VisitQueryableDistinct(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // An optional comparer sits at index 1, directly after the source.
        var comparer = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new DistinctNode(node, source, comparer));

        return node;
    }

    protected override Expression VisitQueryableElementAt(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // The index is visited as any expression, so a constant and a captured variable both
        // become nodes.
        var index = VisitAndPop(node.Arguments[1]);

        Push(new ElementAtNode(node, source, index));

        return node;
    }

    protected override Expression VisitQueryableElementAtOrDefault(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        var index = VisitAndPop(node.Arguments[1]);

        Push(new ElementAtOrDefaultNode(node, source, index));

        return node;
    }

    /// <summary>
    /// Argument 1 is the second sequence. An argument at index 2, when present, is the equality
    /// comparer.
    /// </summary>
    protected override Expression VisitQueryableExcept(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        var second = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new ExceptNode(node, source, second, comparer));

        return node;
    }

    protected override Expression VisitQueryableFirst(MethodCallExpression node)
    {
        // Optional predicate at index 1; the same shape recurs for FirstOrDefault, Last,
        // LastOrDefault, LongCount, Single and SingleOrDefault.
        var source = VisitAndPop(node.Arguments[0]);
        var predicate = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new FirstNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableFirstOrDefault(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        var predicate = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new FirstOrDefaultNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableGroupBy(MethodCallExpression node)
    {
        // Source and key selector are always at indices 0 and 1; every later argument is
        // classified by its shape, not its position, because GroupBy overloads place element
        // selector, result selector and comparer differently.
        var source = VisitAndPop(node.Arguments[0]);
        var keySelector = VisitAndPop(node.Arguments[1]);
        ExpressionNode? elementSelector = null;
        ExpressionNode? resultSelector = null;
        ExpressionNode? comparer = null;

        foreach (var argument in node.Arguments.Skip(2))
        {
            var expression = VisitAndPop(argument);
            // Queryable passes lambdas wrapped in Quote, so the stripped form is tested for
            // LambdaExpression, while the node kept is the one from the original argument.
            var stripped = argument.RemoveOuterQuoteAndConvertExpressions();
            var lambda = stripped as LambdaExpression;

            if (lambda is not null)
            {
                // A two-parameter lambda counts as result selector only when its second parameter
                // is a sequence, as the group in (key, items) => ...; a one-parameter lambda is
                // the element selector. For GroupBy(x => x.K, x => x.V, (k, g) => g.Count()),
                // elementSelector comes from x => x.V and resultSelector from the two-parameter
                // lambda. An argument that matches no test is visited and popped but dropped.
                if (lambda.Parameters.Count == 2 && lambda.Parameters[1].Type.ImplementsGenericInterface(typeof(IEnumerable<>)))
                {
                    resultSelector = expression;
                }
                else if (lambda.Parameters.Count == 1)
                {
                    elementSelector = expression;
                }
            }
            else if (stripped is not null && stripped.Type.ImplementsGenericInterface(typeof(IEqualityComparer<>)))
            {
                comparer = expression;
            }
        }

        Push(new GroupNode(node, source, keySelector, elementSelector, resultSelector, comparer));

        return node;
    }


    protected override Expression VisitQueryableGroupJoin(MethodCallExpression node)
    {
        // Five fixed arguments in the order outer, inner, outer key selector, inner key selector,
        // result selector; index 5 is an optional comparer. Visiting in this order keeps each pop
        // tied to its own argument.
        var outer = VisitAndPop(node.Arguments[0]);
        var inner = VisitAndPop(node.Arguments[1]);
        var outerKeySelector = VisitAndPop(node.Arguments[2]);
        var innerKeySelector = VisitAndPop(node.Arguments[3]);
        var resultSelector = VisitAndPop(node.Arguments[4]);
        var comparer = node.Arguments.Count > 5 ? VisitAndPop(node.Arguments[5]) : null;

        Push(new GroupJoinNode(node, outer, inner, outerKeySelector, innerKeySelector, resultSelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableIntersect(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        var second = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new IntersectNode(node, source, second, comparer));

        return node;
    }

    protected override Expression VisitQueryableJoin(MethodCallExpression node)
    {
        // Same argument layout as GroupJoin: five fixed arguments and an optional comparer at
        // index 5.
        var outer = VisitAndPop(node.Arguments[0]);
        var inner = VisitAndPop(node.Arguments[1]);
        var outerKeySelector = VisitAndPop(node.Arguments[2]);
        var innerKeySelector = VisitAndPop(node.Arguments[3]);
        var resultSelector = VisitAndPop(node.Arguments[4]);
        var comparer = node.Arguments.Count > 5 ? VisitAndPop(node.Arguments[5]) : null;

        Push(new JoinNode(node, outer, inner, outerKeySelector, innerKeySelector, resultSelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableLast(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        var predicate = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new LastNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableLastOrDefault(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        var predicate = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new LastOrDefaultNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableLongCount(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        var predicate = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new LongCountNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableMax(MethodCallExpression node)
    {
        // A second argument may be a selector or a comparer. It becomes comparer when the popped
        // node's Type implements IComparer<>, otherwise selector, so at most one of the two is
        // set.
        var source = VisitAndPop(node.Arguments[0]);
        var expression = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;
        var comparer = expression is not null && expression.Type.ImplementsGenericInterface(typeof(IComparer<>)) ? expression : null;
        var selector = comparer is null ? expression : null;

        Push(new MaxNode(node, source, selector, comparer));

        return node;
    }

    protected override Expression VisitQueryableMin(MethodCallExpression node)
    {
        // Same split between selector and comparer as VisitQueryableMax.
        var source = VisitAndPop(node.Arguments[0]);
        var expression = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;
        var comparer = expression is not null && expression.Type.ImplementsGenericInterface(typeof(IComparer<>)) ? expression : null;
        var selector = comparer is null ? expression : null;

        Push(new MinNode(node, source, selector, comparer));

        return node;
    }

    protected override Expression VisitQueryableOfType(MethodCallExpression node)
    {
        // Only the source is visited; the target type is a generic method argument.
        var source = VisitAndPop(node.Arguments[0]);

        Push(new OfTypeNode(node, source));

        return node;
    }

    protected override Expression VisitQueryableOrderBy(MethodCallExpression node)
    {
        // Key selector at index 1 is required; a comparer at index 2 is optional.
        var source = VisitAndPop(node.Arguments[0]);
        var keySelector = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new OrderByNode(node, source, keySelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableOrderByDescending(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        var keySelector = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new OrderByDescendingNode(node, source, keySelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableReverse(MethodCallExpression node)
    {
        // Reverse takes only the source.
        var source = VisitAndPop(node.Arguments[0]);

        Push(new ReverseNode(node, source));

        return node;
    }

    protected override Expression VisitQueryableSelect(MethodCallExpression node)
    {
        // Both arguments are required; the selector is popped after the source, matching visit
        // order.
        var source = VisitAndPop(node.Arguments[0]);
        var selector = VisitAndPop(node.Arguments[1]);

        Push(new SelectNode(node, source, selector));

        return node;
    }

    protected override Expression VisitQueryableSelectMany(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // Arguments[1] is the collection selector; a result selector, when given, is at index 2,
        // else null.
        var collectionSelector = VisitAndPop(node.Arguments[1]);
        var resultSelector = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new SelectManyNode(node, source, collectionSelector, resultSelector));

        return node;
    }

    protected override Expression VisitQueryableSequenceEqual(MethodCallExpression node)
    {
        // The two sequences are visited first and second; index 2 is an optional comparer.
        var first = VisitAndPop(node.Arguments[0]);
        var second = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new SequenceEqualNode(node, first, second, comparer));

        return node;
    }

    protected override Expression VisitQueryableSingle(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        var predicate = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new SingleNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableSingleOrDefault(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        var predicate = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new SingleOrDefaultNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableSkip(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // The count is visited as any expression and kept as a node.
        var count = VisitAndPop(node.Arguments[1]);

        Push(new SkipNode(node, source, count));

        return node;
    }

    protected override Expression VisitQueryableSkipWhile(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // The predicate is required at index 1.
        var predicate = VisitAndPop(node.Arguments[1]);

        Push(new SkipWhileNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableSum(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // Without a selector, as in Sum() over numbers, selector is null.
        var selector = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new SumNode(node, source, selector));

        return node;
    }

    protected override Expression VisitQueryableTake(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // Same source-and-count layout as Skip.
        var count = VisitAndPop(node.Arguments[1]);

        Push(new TakeNode(node, source, count));

        return node;
    }

    protected override Expression VisitQueryableTakeWhile(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        var predicate = VisitAndPop(node.Arguments[1]);

        Push(new TakeWhileNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableThenBy(MethodCallExpression node)
    {
        // Arguments[0] is the already ordered query, named parent here; its ordering node is
        // popped before the key selector.
        var parent = VisitAndPop(node.Arguments[0]);
        var keySelector = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new ThenByNode(node, parent, keySelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableThenByDescending(MethodCallExpression node)
    {
        // Same layout as ThenBy: parent, key selector, optional comparer at index 2.
        var parent = VisitAndPop(node.Arguments[0]);
        var keySelector = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new ThenByDescendingNode(node, parent, keySelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableUnion(MethodCallExpression node)
    {
        // Same two-sequence layout as Concat, with an optional comparer at index 2.
        var first = VisitAndPop(node.Arguments[0]);
        var second = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new UnionNode(node, first, second, comparer));

        return node;
    }

    protected override Expression VisitQueryableWhere(MethodCallExpression node)
    {
        // The predicate is required; the WhereNode holds the source node and the predicate node.
        var source = VisitAndPop(node.Arguments[0]);
        var predicate = VisitAndPop(node.Arguments[1]);

        Push(new WhereNode(node, source, predicate));

        return node;
    }

    protected override Expression VisitQueryableZip(MethodCallExpression node)
    {
        // A third argument is either a result selector or a third sequence: it counts as result
        // selector only if its stripped form is a two-parameter lambda, otherwise it is stored as
        // third. Zip(a, b, (x, y) => x + y) fills resultSelector, and Zip(a, b, c) fills third.
        var first = VisitAndPop(node.Arguments[0]);
        var second = VisitAndPop(node.Arguments[1]);
        ExpressionNode? third = null;
        ExpressionNode? resultSelector = null;

        if (node.Arguments.Count > 2)
        {
            var arg = node.Arguments[2];
            var expression = VisitAndPop(arg);
            var lambda = arg?.RemoveOuterQuoteAndConvertExpressions() as LambdaExpression;

            if (lambda is not null && lambda.Parameters!.Count == 2)
            {
                resultSelector = expression;
            }
            if (resultSelector is null)
            {
                third = expression;
            }
        }

        Push(new ZipNode(node, first, second, third, resultSelector));

        return node;
    }

    protected override Expression VisitQueryableAppend(MethodCallExpression node)
    {
        // The element at index 1 is the single value added at the end.
        var source = VisitAndPop(node.Arguments[0]);
        var element = VisitAndPop(node.Arguments[1]);

        Push(new AppendNode(node, source, element));

        return node;
    }

    protected override Expression VisitQueryablePrepend(MethodCallExpression node)
    {
        // The element at index 1 is the single value added at the front.
        var source = VisitAndPop(node.Arguments[0]);
        var element = VisitAndPop(node.Arguments[1]);

        Push(new PrependNode(node, source, element));

        return node;
    }

    protected override Expression VisitQueryableSkipLast(MethodCallExpression node)
    {
        // The count is visited as any expression.
        var source = VisitAndPop(node.Arguments[0]);
        var count = VisitAndPop(node.Arguments[1]);

        Push(new SkipLastNode(node, source, count));

        return node;
    }

    protected override Expression VisitQueryableTakeLast(MethodCallExpression node)
    {
        // Same source-and-count layout as SkipLast.
        var source = VisitAndPop(node.Arguments[0]);
        var count = VisitAndPop(node.Arguments[1]);

        Push(new TakeLastNode(node, source, count));

        return node;
    }

    protected override Expression VisitQueryableChunk(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // The size argument is the chunk length expression.
        var size = VisitAndPop(node.Arguments[1]);

        Push(new ChunkNode(node, source, size));

        return node;
    }

    protected override Expression VisitQueryableDistinctBy(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // Key selector at index 1 is required; the comparer at index 2 is optional.
        var keySelector = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new DistinctByNode(node, source, keySelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableExceptBy(MethodCallExpression node)
    {
        var first = VisitAndPop(node.Arguments[0]);
        var second = VisitAndPop(node.Arguments[1]);
        // Arguments[2] is the key selector, named idSelector here; an optional comparer follows at
        // index 3.
        var idSelector = VisitAndPop(node.Arguments[2]);
        var comparer = node.Arguments.Count > 3 ? VisitAndPop(node.Arguments[3]) : null;

        Push(new ExceptByNode(node, first, second, idSelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableIntersectBy(MethodCallExpression node)
    {
        var first = VisitAndPop(node.Arguments[0]);
        var second = VisitAndPop(node.Arguments[1]);
        // Same layout as ExceptBy: two sequences, key selector, optional comparer at index 3.
        var idSelector = VisitAndPop(node.Arguments[2]);
        var comparer = node.Arguments.Count > 3 ? VisitAndPop(node.Arguments[3]) : null;

        Push(new IntersectByNode(node, first, second, idSelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableMaxBy(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // Key selector at index 1; the optional comparer at index 2.
        var keySelector = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new MaxByNode(node, source, keySelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableMinBy(MethodCallExpression node)
    {
        var source = VisitAndPop(node.Arguments[0]);
        // Same layout as MaxBy.
        var keySelector = VisitAndPop(node.Arguments[1]);
        var comparer = node.Arguments.Count > 2 ? VisitAndPop(node.Arguments[2]) : null;

        Push(new MinByNode(node, source, keySelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableUnionBy(MethodCallExpression node)
    {
        var first = VisitAndPop(node.Arguments[0]);
        var second = VisitAndPop(node.Arguments[1]);
        // Same layout as ExceptBy and IntersectBy.
        var idSelector = VisitAndPop(node.Arguments[2]);
        var comparer = node.Arguments.Count > 3 ? VisitAndPop(node.Arguments[3]) : null;

        Push(new UnionByNode(node, first, second, idSelector, comparer));

        return node;
    }

    protected override Expression VisitQueryableOrder(MethodCallExpression node)
    {
        // Order sorts by the elements themselves, so there is no key selector; index 1, when
        // present, is the comparer.
        var source = VisitAndPop(node.Arguments[0]);
        var comparer = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new OrderNode(node, source, comparer));

        return node;
    }

    protected override Expression VisitQueryableOrderDescending(MethodCallExpression node)
    {
        // Same layout as VisitQueryableOrder.
        var source = VisitAndPop(node.Arguments[0]);
        var comparer = node.Arguments.Count > 1 ? VisitAndPop(node.Arguments[1]) : null;

        Push(new OrderDescendingNode(node, source, comparer));

        return node;
    }
}
