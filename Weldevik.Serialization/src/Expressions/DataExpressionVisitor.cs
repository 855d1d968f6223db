/*
 * Converts a System.Linq.Expressions tree into DataExpression objects by walking it bottom-up with
 * a stack. Each converting Visit override handles its children through VisitAndPop, which visits
 * one child and pops the single item it pushed, and then pushes one data node for itself.
 * Parameters, constants, defaults, debug info and label targets go through a cache keyed by the
 * node object, so repeated references become one data object with one Id. Catch blocks, switch
 * cases, element initializers and member bindings are converted inline by their parent, and their
 * own overrides throw.
 */
using System.Linq.Expressions;
using Weldevik.Linq;

namespace Weldevik.Serialization.Expressions;

internal class DataExpressionVisitor : ExtendedExpressionVisitor
{
    private readonly Expression _expression;
    /// <summary>
    /// Holds converted nodes between a child's visit and its parent's pop; each converting override
    /// pushes exactly one item.
    /// </summary>
    private readonly Stack<DataExpression> _stack;
    /// <summary>
    /// Maps system node objects to their data objects, so a node referenced several times is
    /// converted once.
    /// </summary>
    private readonly Dictionary<object, DataExpressionObject> _objectCache;
    /// <summary>
    /// Memoized result of the conversion GetDataExpression performs.
    /// </summary>
    private DataExpression? _dataExpression;

    public DataExpressionVisitor(Expression expression)
    {
        _expression = expression;
        _stack = new Stack<DataExpression>();
        _objectCache = new Dictionary<object, DataExpressionObject>();
        
        // For a lambda root, each of its parameters gets a DataParameterExpression entry in the
        // cache up front.
        if (expression is LambdaExpression lambda)
        {
            lambda.Parameters.ForEach(x =>
            {
                _objectCache.Add(x, new DataParameterExpression(x));
            });
        }
    }

    public DataExpression? GetDataExpression()
    {
        // Conversion runs only while no result is stored; after that the stored tree is returned
        // as it is.
        if (_dataExpression == null)
        {
            _stack.Clear();
            _objectCache.Clear();
            
            if (_expression != null)
            {
                // Visiting the root pops its converted form; a balanced walk leaves the stack
                // empty afterwards.
                _dataExpression = VisitAndPop(_expression);

                // Leftover stack items or a missing result make this call return null.
                if (_dataExpression == null || _stack.Count > 0)
                {
                    return null;
                }
            }
        }
        
        return _dataExpression;
    }

    protected override Expression VisitBinary(BinaryExpression node)
    {
        // Left is converted before right, and each pop takes exactly the item that child pushed.
        var left = VisitAndPop(node.Left);
        var right = VisitAndPop(node.Right);
        
        Push(new DataBinaryExpression(node, left, right));
        
        return node;
    }

    protected override Expression VisitBlock(BlockExpression node)
    {
        // Select is lazy, so these children are visited only when DataBlockExpression enumerates
        // them. That is fine because each VisitAndPop pushes and pops its own item.
        var expressions = node.Expressions.Select(VisitAndPop);
        // Block variables are ParameterExpressions, so they come from the cache as the same
        // DataParameterExpression objects the body uses, whatever order the two sequences are
        // enumerated in.
        var variables = node.Variables.Select(VisitAndPop).Cast<DataParameterExpression>();
        
        Push(new DataBlockExpression(node, expressions, variables));
        
        return node;
    }

    protected override CatchBlock VisitCatchBlock(CatchBlock node)
    {
        // Catch blocks are converted inside VisitTry, so reaching this override throws.
        throw new InvalidOperationException();
    }

    protected override Expression VisitConditional(ConditionalExpression node)
    {
        var testExpression = VisitAndPop(node.Test);
        var ifTrueExpression = VisitAndPop(node.IfTrue);
        var ifFalseExpression = VisitAndPop(node.IfFalse);
        
        Push(new DataConditionalExpression(node, testExpression, ifTrueExpression, ifFalseExpression));
        
        return node;
    }

    protected override Expression VisitConstant(ConstantExpression node)
    {
        // Cached by node object, so one ConstantExpression used twice becomes one data constant
        // with one Id.
        var cached = GetCachedInstance(node, 
            () => new DataConstantExpression(node));

        Push(cached);
        
        return node;
    }

    protected override Expression VisitDebugInfo(DebugInfoExpression node)
    {
        var cached = GetCachedInstance(node, ()=>
        {
            // Only the document's file name and its language, vendor and document-type GUIDs are
            // copied, into a DataSymbolDocumentInfo.
            var document = node.Document;
            var documentInfo = new DataSymbolDocumentInfo(document.FileName, document.Language,
                document.LanguageVendor, document.DocumentType);
                
            return new DataDebugInfoExpression(node, documentInfo, 
                node.StartLine, node.StartColumn, node.EndLine, node.EndColumn);
        });
            
        Push(cached);

        return node;
    }

    protected override Expression VisitDefault(DefaultExpression node)
    {
        var cached = GetCachedInstance(node, 
            () => new DataDefaultExpression(node));

        Push(cached);
        
        return node;
    }

    protected override Expression VisitDynamic(DynamicExpression node)
    {
        // Dynamic nodes have no data form, so converting one throws.
        throw new InvalidOperationException();
    }

    protected override ElementInit VisitElementInit(ElementInit node)
    {
        // Element initializers are converted inside VisitListInit and CreateDataMemberBinding, so
        // reaching this override throws.
        throw new InvalidOperationException();
    }

    protected override Expression VisitExtension(Expression node)
    {
        // Extension nodes are not converted either and throw.
        throw new InvalidOperationException();
    }

    protected override Expression VisitGoto(GotoExpression node)
    {
        // The value is optional; a jump without one, such as a plain break, keeps null.
        var valueExpression =  node.Value != null ? VisitAndPop(node.Value) : null;
        
        // The target comes from the label-target cache, so this jump and the matching
        // LabelExpression share one DataLabelTarget.
        Push(new DataGotoExpression(node, GetLabelTarget(node.Target), valueExpression));
        
        return node;
    }

    protected override Expression VisitIndex(IndexExpression node)
    {
        // The instance is converted first; the arguments are visited when DataIndexExpression
        // calls ToArray.
        var instanceExpression = node.Object != null ? VisitAndPop(node.Object) : null;
        var argumentExpressions = node.Arguments.Select(VisitAndPop);
        
        Push(new DataIndexExpression(node, instanceExpression, argumentExpressions));
        
        return node;
    }

    protected override Expression VisitInvocation(InvocationExpression node)
    {
        // The invoked expression is converted first; the arguments run later, inside
        // DataInvocationExpression's ToArray.
        var expression = VisitAndPop(node.Expression);
        var arguments = node.Arguments.Select(VisitAndPop);
        
        Push(new DataInvocationExpression(node, expression, arguments));
        
        return node;
    }

    protected override Expression VisitLabel(LabelExpression node)
    {
        var defaultValueExpression = node.DefaultValue != null ? VisitAndPop(node.DefaultValue) : null;
        
        Push(new DataLabelExpression(node, GetLabelTarget(node.Target), defaultValueExpression));
        
        return node;
    }

    protected override LabelTarget VisitLabelTarget(LabelTarget node)
    {
        // Label targets are converted through GetLabelTarget, so reaching this override throws.
        throw new InvalidOperationException();
    }

    protected override Expression VisitLambda<T>(Expression<T> node)
    {
        var bodyExpression = VisitAndPop(node.Body);
        // The body is visited before the parameter list. The cache gives both the same
        // DataParameterExpression objects, so the rebuilt body stays bound to the rebuilt lambda's
        // parameters.
        var parameters = node.Parameters.Select(VisitAndPop).Cast<DataParameterExpression>();
        
        Push(new DataLambdaExpression(node, bodyExpression, parameters));
        
        return node;
    }

    protected override Expression VisitListInit(ListInitExpression node)
    {
        // The NewExpression goes through VisitNew, which pushes a DataNewExpression, so this cast
        // holds.
        var newExpression = (DataNewExpression)VisitAndPop(node.NewExpression);
        
        var initializers = new List<DataElementInit>();
        
        // Initializers are converted here rather than through VisitElementInit. For new List<int>
        // { 1, 2 }, two DataElementInit objects are built, and each converts one constant when its
        // constructor calls ToArray.
        foreach (var x in node.Initializers)
        {
            var method = x.AddMethod;
            var arguments = x.Arguments.Select(VisitAndPop);
            
            initializers.Add (new DataElementInit (method, arguments));
        }
        
        Push(new DataListInitExpression(node, newExpression, initializers));
        
        return node;
    }

    protected override Expression VisitLoop(LoopExpression node)
    {
        var bodyExpression = VisitAndPop(node.Body);
        
        // Break and continue labels may be null, and GetLabelTarget passes a null target through
        // as null.
        Push(new DataLoopExpression(node, bodyExpression, GetLabelTarget(node.BreakLabel), GetLabelTarget(node.ContinueLabel)));
        
        return node;
    }

    protected override Expression VisitMember(MemberExpression node)
    {
        // Expression is null for a static member, so no instance is converted.
        var expression = node.Expression != null ? VisitAndPop(node.Expression) : null;
        
        Push(new DataMemberExpression(node, expression));
        
        return node;
    }

    protected override MemberAssignment VisitMemberAssignment(MemberAssignment node)
    {
        // Member assignments are converted inside CreateDataMemberBinding, so reaching this
        // override throws.
        throw new InvalidOperationException();
    }

    protected override MemberBinding VisitMemberBinding(MemberBinding node)
    {
        throw new InvalidOperationException();
    }

    protected override Expression VisitMemberInit(MemberInitExpression node)
    {
        var initializer = VisitAndPop(node.NewExpression);
        // Bindings are mapped lazily: CreateDataMemberBinding runs when DataMemberInitExpression
        // enumerates them, after the new expression has already been popped.
        var bindings = node.Bindings.Select(CreateDataMemberBinding);
        
        Push(new DataMemberInitExpression(node, initializer, bindings));
        
        return node;
    }

    protected override MemberListBinding VisitMemberListBinding(MemberListBinding node)
    {
        throw new InvalidOperationException();
    }

    protected override MemberMemberBinding VisitMemberMemberBinding(MemberMemberBinding node)
    {
        throw new InvalidOperationException();
    }

    protected override Expression VisitMethodCall(MethodCallExpression node)
    {
        // A static call has a null Object and keeps a null instance.
        var instanceExpression = node.Object != null ? VisitAndPop(node.Object) : null;
        var argumentExpressions = node.Arguments.Select(VisitAndPop);
        
        Push(new DataMethodCallExpression(node, instanceExpression, argumentExpressions));
        
        return node;
    }

    protected override Expression VisitNew(NewExpression node)
    {
        var argumentExpressions = node.Arguments.Select(VisitAndPop);
        
        Push(new DataNewExpression(node, argumentExpressions));
        
        return node;
    }

    protected override Expression VisitNewArray(NewArrayExpression node)
    {
        var argumentExpressions = node.Expressions.Select(VisitAndPop);
        
        Push(new DataNewArrayExpression(node, argumentExpressions));
        
        return node;
    }

    protected override Expression VisitParameter(ParameterExpression node)
    {
        var cached = GetCachedInstance(node, 
            () => new DataParameterExpression(node));
        
        Push(cached);
        
        return node;
    }

    protected override Expression VisitRuntimeVariables(RuntimeVariablesExpression node)
    {
        // Variables go through the parameter cache, so they match the same parameters converted
        // elsewhere in the tree.
        var variables = node.Variables.Select(VisitAndPop).Cast<DataParameterExpression>();
        
        Push(new DataRuntimeVariablesExpression(node, variables));
        
        return node;
    }

    protected override Expression VisitSwitch(SwitchExpression node)
    {
        // Conversion order is the switch value, then the default body, then each case body before
        // its lazily visited test values.
        var switchValueExpression = VisitAndPop(node.SwitchValue);
        var defaultBodyExpression = node.DefaultBody != null ? VisitAndPop(node.DefaultBody) : null;
        // Cases are converted here, not through VisitSwitchCase, whose override throws.
        var switchCases = new List<DataSwitchCase>();
        
        foreach (var x in node.Cases)
        {
            var bodyExpression = VisitAndPop(x.Body);
            var testValues = x.TestValues.Select(VisitAndPop);
                
            switchCases.Add(new DataSwitchCase(bodyExpression, testValues));
        }
        
        Push(new DataSwitchExpression(node, switchValueExpression, defaultBodyExpression, switchCases));
        
        return node;
    }

    protected override SwitchCase VisitSwitchCase(SwitchCase node)
    {
        throw new InvalidOperationException();
    }

    protected override Expression VisitTry(TryExpression node)
    {
        var bodyExpression = VisitAndPop(node.Body);
        var finallyExpression = node.Finally != null ? VisitAndPop(node.Finally) : null;
        var faultExpression = node.Fault != null ? VisitAndPop(node.Fault) : null;
        
        var handlers = new List<DataCatchBlock>();
        
        foreach (var x in node.Handlers)
        {
            // The catch type is kept as a Type and is not converted.
            var type = x.Test;
            // The catch variable comes from the parameter cache, so references to it in the body
            // and filter share its DataParameterExpression.
            var variable = x.Variable != null ? (DataParameterExpression)VisitAndPop(x.Variable) : null;
            var bodyExpressions = VisitAndPop(x.Body);
            var filterExpression = x.Filter != null ? VisitAndPop(x.Filter) : null;
                
            handlers.Add(new DataCatchBlock(type, variable, bodyExpressions, filterExpression));
        }
        
        Push(new DataTryExpression(node, bodyExpression, finallyExpression, faultExpression, handlers));
        
        return node;
    }

    protected override Expression VisitTypeBinary(TypeBinaryExpression node)
    {
        var expressions = VisitAndPop(node.Expression);
        
        Push(new DataTypeBinaryExpression(node, expressions));
        
        return node;
    }

    protected override Expression VisitUnary(UnaryExpression node)
    {
        // A rethrow is a Throw node without an operand.
        var operand = node.Operand != null ? VisitAndPop(node.Operand) : null;
        
        Push(new DataUnaryExpression(node, operand));
        
        return node;
    }

    private DataExpression VisitAndPop(Expression node)
    {
        // Each converting override pushes exactly one item, so this pop returns the data form of
        // node.
        Visit(node);

        return Pop();
    }

    private void Push(DataExpression expression)
    {
        _stack.Push(expression);
    }

    private DataExpression Pop()
    {
        return _stack.Pop();
    }

    /// <summary>
    /// Returns the data object already made for this node object, or builds one with factory and
    /// stores it. The cast assumes a given key is always looked up with the same T.
    /// </summary>
    private T GetCachedInstance<T>(object instance, Func<T> factory) where T : DataExpressionObject
    {
        if (_objectCache.TryGetValue(instance, out var value))
        {
            return (T)value;
        }

        value = factory();
        
        _objectCache.Add(instance, value);
        
        return (T)value;
    }

    /// <summary>
    /// Label targets are cached like parameters, so every jump and label of one target share one
    /// data object and Id.
    /// </summary>
    private DataLabelTarget? GetLabelTarget(LabelTarget? target)
    {
        // A null target, such as a loop without a continue label, maps to null.
        return target != null ? GetCachedInstance(target, () => new DataLabelTarget(target)) : null;
    }

    private DataMemberBinding CreateDataMemberBinding(MemberBinding binding)
    {
        // Each binding kind is converted inline; a MemberAssignment converts its value expression.
        if (binding is MemberAssignment memberAssignment)
        {
            var expression = VisitAndPop(memberAssignment.Expression);
            
            return new DataMemberAssignment(memberAssignment, expression);
        }

        if (binding is MemberListBinding memberListBinding)
        {
            var elementInits = new List<DataElementInit>();
            
            // List-binding initializers become DataElementInit objects, as in VisitListInit.
            foreach (var x in memberListBinding.Initializers)
            {
                var method = x.AddMethod;
                var arguments = x.Arguments.Select(VisitAndPop);
                
                elementInits.Add(new DataElementInit(method, arguments));
            }
            
            return new DataMemberListBinding(memberListBinding, elementInits);
        }

        if (binding is MemberMemberBinding memberMemberBinding)
        {
            // Nested bindings recurse lazily through this same method.
            var innerBindings = memberMemberBinding.Bindings.Select(CreateDataMemberBinding);
            
            return new DataMemberMemberBinding(memberMemberBinding, innerBindings);
        }

        // Any other MemberBinding subclass throws NotSupportedException naming its type.
        throw new NotSupportedException(binding.GetType().FullName);
    }
}
