/*
 * Turns a LINQ expression tree into a compact binary stream by walking it depth first. Visit
 * writes each node's NodeType as a packed integer. The matching Visit override then writes that
 * node's fields in a fixed order and recurses through WriteExpression for child nodes, so a reader
 * must consume fields in exactly the same order. Optional values get a boolean presence flag and
 * collections get a packed count, while types, members and constant values are handed to the
 * serializer. Parameters and labels are written in full the first time they are seen and later
 * only as ids, using two id maps that live on the instance for the whole write.
 */
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.Diagnostics;
using Weldevik.IO;
using Weldevik.Linq;

namespace Weldevik.Serialization.Binary.Expressions;

internal class ExpressionWriter : ExtendedExpressionVisitor
{
    /// <summary>
    /// Receives types, members and constant values, so this class itself writes only the tree's
    /// structure and primitive fields.
    /// </summary>
    private readonly InternalBinarySerializer _serializer;
    private readonly BinaryDataWriter _writer;
    private readonly Expression _expression;
    /// <summary>
    /// Maps each parameter node already written to its id; Expression does not override equality,
    /// so two distinct parameters with the same name and type still get separate ids.
    /// </summary>
    private readonly Dictionary<Expression, int> _expressionMap;
    /// <summary>
    /// Next parameter id to hand out, starting at 0 and rising by one per new parameter.
    /// </summary>
    private int _currentExpressionId;
    private readonly Dictionary<LabelTarget, int> _labelMap = new();

    // ------------------------------------------------------------------------
    //
    // Constructors
    //
    // ------------------------------------------------------------------------
    #region Constructors

    public ExpressionWriter(InternalBinarySerializer serializer, BinaryDataWriter writer, Expression expression)
    {
        _serializer = serializer;
        _writer = writer;
        _expression = expression;
        _expressionMap = new Dictionary<Expression, int>();
    }

    #endregion Constructors

    // ------------------------------------------------------------------------
    //
    // Object overrides
    //
    // ------------------------------------------------------------------------
    #region Object overrides

    public override string ToString()
    {
        // Debug text showing how far the underlying writer has got.
        return $"{GetType().Name}; {nameof(_writer.Position)}={_writer.Position}; {nameof(_writer.Length)}={_writer.Length}";
    }

    #endregion Object overrides

    // ------------------------------------------------------------------------
    //
    // Public methods
    //
    // ------------------------------------------------------------------------
    #region Public methods

    public void Write()
    {
        // The id maps are never reset, so a second call on the same instance would write already
        // seen parameters and labels as bare ids.
        Visit(_expression);
    }

    /// <summary>
    /// Every node is prefixed by its NodeType so the reader knows which field layout follows; a
    /// null node writes nothing here, which is why WriteExpression emits its own presence flag
    /// first.
    /// </summary>
    public override Expression Visit(Expression node)
    {
        if (node is not null)
            _writer.WritePackedInt32((int)node.NodeType);

        return base.Visit(node);
    }

    #endregion Public methods

    // ------------------------------------------------------------------------
    //
    // Protected methods
    //
    // ------------------------------------------------------------------------
    #region Protected methods

    protected override Expression VisitBinary(BinaryExpression node)
    {
        // Left and right come first, then the lifted flag and the operator method; a null Method
        // writes a false flag followed by an empty type-argument count.
        WriteExpression(node.Left);
        WriteExpression(node.Right);
        WriteBoolean(node.IsLiftedToNull);
        WriteMethod(node.Method);
        return node;
    }

    protected override Expression VisitBlock(BlockExpression node)
    {
        // The block's own Type is written because a block may be typed differently from its last
        // expression, for example as void.
        WriteType(node.Type);
        WriteExpressions(node.Expressions);
        // Variables come after the body, so a variable used in the body is written in full there
        // and appears here only as its id.
        WriteExpressions(node.Variables);
        return node;
    }

    protected override CatchBlock VisitCatchBlock(CatchBlock node)
    {
        // VisitTry writes handlers through WriteCatchBlock rather than visiting them, so a call
        // reaching this override throws.
        throw new InvalidOperationException();
    }

    protected override Expression VisitConditional(ConditionalExpression node)
    {
        WriteType(node.Type);
        WriteExpression(node.Test);
        WriteExpression(node.IfTrue);
        WriteExpression(node.IfFalse);
        return node;
    }

    protected override Expression VisitConstant(ConstantExpression node)
    {
        // The declared type is written apart from the value because the value may be null or of a
        // derived type.
        WriteType(node.Type);
        WriteValue(node.Value);
        return node;
    }

    protected override Expression VisitDebugInfo(DebugInfoExpression node)
    {
        var document = node.Document;
        WriteString(document.FileName);
        WriteGuid(document.Language);
        WriteGuid(document.LanguageVendor);
        WriteGuid(document.DocumentType);
        WritePackedInt32(node.StartLine);
        WritePackedInt32(node.StartColumn);
        WritePackedInt32(node.EndLine);
        WritePackedInt32(node.EndColumn);
        return node;
    }

    protected override Expression VisitDefault(DefaultExpression node)
    {
        WriteType(node.Type);
        return node;
    }

    protected override Expression VisitDynamic(DynamicExpression node)
    {
        // Visit has already written the NodeType when this throws.
        throw Exceptions.Expressions_DynamicEpressionsNotSupported();
    }

    protected override ElementInit VisitElementInit(ElementInit node)
    {
        // Element initializers are written by WriteElementInit; like the other sub-node overrides
        // here, this one throws if reached.
        throw new InvalidOperationException();
    }

    protected override Expression VisitExtension(Expression node)
    {
        throw Exceptions.Expressions_EpressionExtensionsNotSupported();
    }

    protected override Expression VisitGoto(GotoExpression node)
    {
        // Kind goes out as its enum number; Value is optional, so a plain break writes a false
        // flag for it.
        WritePackedInt32((int)node.Kind);
        WriteLabelTarget(node.Target);
        WriteType(node.Type);
        WriteExpression(node.Value);
        return node;
    }

    protected override Expression VisitIndex(IndexExpression node)
    {
        // Indexer is null for array indexing, which WriteMember records as a false flag.
        WriteExpression(node.Object);
        WriteMember(node.Indexer);
        WriteExpressions(node.Arguments);
        return node;
    }

    protected override Expression VisitInvocation(InvocationExpression node)
    {
        WriteExpression(node.Expression);
        WriteExpressions(node.Arguments);
        return node;
    }

    protected override Expression VisitLabel(LabelExpression node)
    {
        // The target may already have been written by an earlier goto, in which case only its id
        // goes out here.
        WriteLabelTarget(node.Target);
        WriteExpression(node.DefaultValue);
        return node;
    }

    protected override LabelTarget VisitLabelTarget(LabelTarget node)
    {
        throw new InvalidOperationException();
    }

    protected override Expression VisitLambda<T>(Expression<T> node)
    {
        // Type is the delegate type, and the body precedes the parameters. For (x) => x + x, the
        // left x writes id 0, "x" and int, while the right x and the parameter-list entry write
        // only id 0.
        WriteType(node.Type);
        WriteString(node.Name);
        WriteBoolean(node.TailCall);
        WriteExpression(node.Body);
        WriteExpressions(node.Parameters);

        return node;
    }

    protected override Expression VisitListInit(ListInitExpression node)
    {
        WriteExpression(node.NewExpression);
        WriteElementInits(node.Initializers);
        return node;
    }

    protected override Expression VisitLoop(LoopExpression node)
    {
        // The body is written first, so a break or continue label used by a goto inside it is
        // already known, and only its id is written here.
        WriteExpression(node.Body);
        WriteLabelTarget(node.BreakLabel);
        WriteLabelTarget(node.ContinueLabel);
        return node;
    }

    protected override Expression VisitMember(MemberExpression node)
    {
        // Expression is null for static members and is written as a false flag.
        WriteExpression(node.Expression);
        WriteMember(node.Member);
        return node;
    }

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
        WriteExpression(node.NewExpression);
        WriteMemberBindings(node.Bindings);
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
        // The method comes before the instance, which is null for static calls, and then the
        // arguments follow in order.
        WriteMethod(node.Method);
        WriteExpression(node.Object);
        WriteExpressions(node.Arguments);
        return node;
    }

    protected override Expression VisitNew(NewExpression node)
    {
        WriteType(node.Type);
        // Constructor is null for a parameterless value-type new, and Members is null unless
        // members were supplied, which WriteCollection writes as count 0.
        WriteConstructor(node.Constructor);
        WriteMembers(node.Members);
        WriteExpressions(node.Arguments);
        return node;
    }

    protected override Expression VisitNewArray(NewArrayExpression node)
    {
        // Only the element type is stored; the NodeType already written tells whether Expressions
        // holds the elements (NewArrayInit) or the bounds (NewArrayBounds).
        WriteType(node.Type.GetElementType());
        WriteExpressions(node.Expressions);
        return node;
    }

    protected override Expression VisitParameter(ParameterExpression node)
    {
        // The id is written on every occurrence, the name and type only on the first.
        return WriteCachedExpression(node, () =>
        {
            WriteString(node.Name);
            WriteType(node.Type);
        });
    }

    protected override Expression VisitRuntimeVariables(RuntimeVariablesExpression node)
    {
        WriteExpressions(node.Variables);
        return node;
    }

    protected override Expression VisitSwitch(SwitchExpression node)
    {
        WriteType(node.Type);
        WriteExpression(node.SwitchValue);
        WriteExpression(node.DefaultBody);
        WriteMethod(node.Comparison);
        // Each case is written as its body followed by its test values.
        WriteSwitchCases(node.Cases);
        return node;
    }

    protected override SwitchCase VisitSwitchCase(SwitchCase node)
    {
        throw new InvalidOperationException();
    }

    protected override Expression VisitTry(TryExpression node)
    {
        WriteType(node.Type);
        WriteExpression(node.Body);
        // Finally and Fault are each optional and flagged separately, and the handlers follow as a
        // counted list.
        WriteExpression(node.Finally);
        WriteExpression(node.Fault);
        WriteCatchBlocks(node.Handlers);
        return node;
    }

    protected override Expression VisitTypeBinary(TypeBinaryExpression node)
    {
        WriteExpression(node.Expression);
        WriteType(node.TypeOperand);
        return node;
    }

    protected override Expression VisitUnary(UnaryExpression node)
    {
        // Type is written because for conversions such as Convert it is the only place the target
        // type is stored.
        WriteType(node.Type);
        WriteExpression(node.Operand);
        WriteMethod(node.Method);
        return node;
    }

    #endregion Protected methods

    // ------------------------------------------------------------------------
    //
    // Private methods
    //
    // ------------------------------------------------------------------------
    #region Private methods

    private void WriteValue(object value)
    {
        _serializer.Write(value, true);
    }

    /// <summary>
    /// The action runs at most once per node, right after its newly assigned id, so the full data
    /// always directly follows the first occurrence of an id.
    /// </summary>
    private Expression WriteCachedExpression(Expression node, Action action)
    {
        if (_expressionMap.TryGetValue(node, out var id))
        {
            WritePackedInt32(id);
        }
        else
        {
            id = _currentExpressionId++;
            _expressionMap.Add(node, id);
            WritePackedInt32(id);
            action();
        }

        return node;
    }

    /// <summary>
    /// The presence flag comes first; Visit then adds the node's NodeType prefix.
    /// </summary>
    private void WriteExpression(Expression? expression)
    {
        WriteBoolean(expression is not null);
        if (expression is null)
            return;

        Visit(expression);
    }

    private void WriteExpressions<T>(ICollection<T>? expressions)
        where T : Expression
    {
        WriteCollection(expressions, WriteExpression);
    }

    private void WriteType(Type? type)
    {
        WriteBoolean(type is not null);
        if (type is null)
            return;

        _serializer.WriteType(type);
    }

    private void WriteTypes(ICollection<Type>? types)
    {
        WriteCollection(types, WriteType);
    }

    private void WriteMember(MemberInfo? member)
    {
        WriteBoolean(member is not null);
        if (member is null)
            return;

        _serializer.WriteMember(member);
    }

    private void WriteMembers(ICollection<MemberInfo>? members)
    {
        WriteCollection(members, WriteMember);
    }

    private void WriteConstructor(ConstructorInfo? constructor)
    {
        WriteMember(constructor);
    }

    private void WriteMethod(MethodInfo? method)
    {
        WriteMember(method);

        // Generic method arguments follow the member, so Select<int, string> writes count 2 and
        // then int and string; a non-generic or null method writes count 0.
        var typeArguments = (method is not null && method.IsGenericMethod) ? method.GetGenericArguments() : Type.EmptyTypes;

        WriteTypes(typeArguments);
    }

    private void WriteLabelTarget(LabelTarget? labelTarget)
    {
        WriteBoolean(labelTarget is not null);
        if (labelTarget is null)
            return;

        // Like parameters, a label is written in full once and then only by its id, so every jump
        // reaches the same label after reading.
        var known = _labelMap.TryGetValue(labelTarget, out var id);
        // Ids come from the map's size before adding, so the first label gets 0 and the next 1;
        // the map only grows, so ids never repeat.
        if (!known)
            _labelMap.Add(labelTarget, id = _labelMap.Count);
        WritePackedInt32(id);
        if (known)
            return;

        WriteType(labelTarget.Type);
        WriteString(labelTarget.Name);
    }

    private void WriteElementInit(ElementInit elementInit)
    {
        WriteMethod(elementInit.AddMethod);
        WriteExpressions(elementInit.Arguments);
    }

    private void WriteElementInits(ICollection<ElementInit>? elementInits)
    {
        WriteCollection(elementInits, WriteElementInit);
    }

    private void WriteMemberBinding(MemberBinding binding)
    {
        // BindingType goes first so the reader knows which of the three payloads follows the
        // member.
        WritePackedInt32((int)binding.BindingType);
        WriteMember(binding.Member);
        // A binding that is none of these three kinds writes no payload after its member.
        if (binding is MemberAssignment memberAssignment)
        {
            WriteExpression(memberAssignment.Expression);
        }
        else if (binding is MemberListBinding memberListBinding)
        {
            WriteElementInits(memberListBinding.Initializers);
        }
        else if (binding is MemberMemberBinding memberMemberBinding)
        {
            WriteMemberBindings(memberMemberBinding.Bindings);
        }
    }

    private void WriteMemberBindings(ICollection<MemberBinding>? bindings)
    {
        WriteCollection(bindings, WriteMemberBinding);
    }

    private void WriteSwitchCase(SwitchCase switchCase)
    {
        WriteExpression(switchCase.Body);
        WriteExpressions(switchCase.TestValues);
    }

    private void WriteSwitchCases(ICollection<SwitchCase>? switchCases)
    {
        WriteCollection(switchCases, WriteSwitchCase);
    }

    private void WriteCatchBlock(CatchBlock catchBlock)
    {
        WriteType(catchBlock.Test);
        // Variable goes through Visit, so it shares the parameter id map with the body and the
        // rest of the tree.
        WriteExpression(catchBlock.Variable);
        WriteExpression(catchBlock.Body);
        WriteExpression(catchBlock.Filter);
    }

    private void WriteCatchBlocks(ICollection<CatchBlock>? catchBlocks)
    {
        WriteCollection(catchBlocks, WriteCatchBlock);
    }

    private void WriteCollection<T>(ICollection<T>? collection, Action<T> action)
    {
        // Null and empty collections both write a count of 0, so the two cannot be told apart in
        // the stream.
        if (collection is null || collection.Count == 0)
        {
            WritePackedInt32(0);
            return;
        }

        WritePackedInt32(collection.Count);
        collection.ForEach(action);
    }

    private void WriteString(string? value)
    {
        _writer.WriteString(value);
    }

    private void WriteBoolean(bool value)
    {
        _writer.WriteBoolean(value);
    }

    private void WritePackedInt32(int value)
    {
        _writer.WritePackedInt32(value);
    }

    private void WriteGuid(Guid value)
    {
        _writer.WriteGuid(value);
    }
    
    #endregion Private methods
}
