/*
 * Rebuilds a System.Linq.Expressions tree from a binary stream laid out in prefix order. Each node
 * opens with its packed ExpressionType, and each optional child or type carries a leading presence
 * flag. Visit dispatches on that node type to a per-kind method, which reads the node's fields in
 * a fixed order, recurses back through Visit for child nodes, and passes the results to the
 * matching Expression factory. Types, members and constant values are read through the shared
 * InternalBinarySerializer, and primitives through BinaryDataReader. Parameters and label targets
 * are cached per reader by a packed id, so every reference to one id returns the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Weldevik.Diagnostics;
using Weldevik.IO;

namespace Weldevik.Serialization.Binary.Expressions;

internal class ExpressionReader
{
    private readonly InternalBinarySerializer _serializer;
    private readonly BinaryDataReader _reader;
    private readonly Type _expressionType;
    /// <summary>
    /// Holds parameter expressions keyed by their stream id. Expression trees bind a parameter by
    /// object identity, so the declaration and every use of one parameter must be the same
    /// instance.
    /// </summary>
    private readonly Dictionary<int, Expression> _expressionMap;
    /// <summary>
    /// Holds label targets keyed by their stream id, so a goto and the label it jumps to share one
    /// LabelTarget instance.
    /// </summary>
    private readonly Dictionary<int, LabelTarget> _labelMap = [];

    public ExpressionReader(InternalBinarySerializer serializer, BinaryDataReader reader, Type expressionType)
    {
        _serializer = serializer;
        _reader = reader;
        _expressionType = expressionType;
        _expressionMap = [];
    }

    /// <inheritdoc />
    public override string ToString()
    {
        // Reports the stream position and length, which shows how far decoding got when inspecting
        // a failure.
        return $"{GetType().Name}; {nameof(_reader.Position)}={_reader.Position}; {nameof(_reader.Length)}={_reader.Length}";
    }
    
    /// <summary>
    /// Reads exactly one root node. The reader's caches start empty here, so ids only need to be
    /// unique within one tree.
    /// </summary>
    public Expression Read()
    {
        return Visit();
    }
    
    private Expression Visit()
    {
        // The packed integer is cast to the enum without a range check. A value outside the
        // handled cases reaches the default branch and throws.
        var nodeType = (ExpressionType)ReadPackedInt32();
        switch (nodeType)
        {
            // All binary operators share one layout, including the compound-assignment forms,
            // which MakeBinary also accepts.
            case ExpressionType.Add:
            case ExpressionType.AddChecked:
            case ExpressionType.And:
            case ExpressionType.AndAlso:
            case ExpressionType.ArrayIndex:
            case ExpressionType.Coalesce:
            case ExpressionType.Divide:
            case ExpressionType.Equal:
            case ExpressionType.ExclusiveOr:
            case ExpressionType.GreaterThan:
            case ExpressionType.GreaterThanOrEqual:
            case ExpressionType.LeftShift:
            case ExpressionType.LessThan:
            case ExpressionType.LessThanOrEqual:
            case ExpressionType.Modulo:
            case ExpressionType.Multiply:
            case ExpressionType.MultiplyChecked:
            case ExpressionType.NotEqual:
            case ExpressionType.Or:
            case ExpressionType.OrElse:
            case ExpressionType.Power:
            case ExpressionType.RightShift:
            case ExpressionType.Subtract:
            case ExpressionType.SubtractChecked:
            case ExpressionType.Assign:
            case ExpressionType.AddAssign:
            case ExpressionType.AndAssign:
            case ExpressionType.DivideAssign:
            case ExpressionType.ExclusiveOrAssign:
            case ExpressionType.LeftShiftAssign:
            case ExpressionType.ModuloAssign:
            case ExpressionType.MultiplyAssign:
            case ExpressionType.OrAssign:
            case ExpressionType.PowerAssign:
            case ExpressionType.RightShiftAssign:
            case ExpressionType.SubtractAssign:
            case ExpressionType.AddAssignChecked:
            case ExpressionType.MultiplyAssignChecked:
            case ExpressionType.SubtractAssignChecked:
                return VisitBinary(nodeType);
            
            case ExpressionType.Constant:
                return VisitConstant();
            case ExpressionType.Lambda:
                return VisitLambda();
            case ExpressionType.MemberAccess:
                return VisitMember();
            case ExpressionType.New:
                return VisitNew();
            case ExpressionType.Parameter:
                return VisitParameter();

            // All unary operators share one layout, including Throw and the increment and
            // decrement assignments.
            case ExpressionType.ArrayLength:
            case ExpressionType.Convert:
            case ExpressionType.ConvertChecked:
            case ExpressionType.Negate:
            case ExpressionType.UnaryPlus:
            case ExpressionType.NegateChecked:
            case ExpressionType.Not:
            case ExpressionType.Quote:
            case ExpressionType.TypeAs:
            case ExpressionType.Decrement:
            case ExpressionType.Increment:
            case ExpressionType.Throw:
            case ExpressionType.Unbox:
            case ExpressionType.PreIncrementAssign:
            case ExpressionType.PreDecrementAssign:
            case ExpressionType.PostIncrementAssign:
            case ExpressionType.PostDecrementAssign:
            case ExpressionType.OnesComplement:
            case ExpressionType.IsTrue:
            case ExpressionType.IsFalse:
                return VisitUnary(nodeType);

            case ExpressionType.Default:
                return VisitDefault();
            case ExpressionType.Block:
                return VisitBlock();
            case ExpressionType.Call:
                return VisitMethodCall();
            case ExpressionType.Conditional:
                return VisitConditional();
            case ExpressionType.DebugInfo:
                return VisitDebugInfo();
            case ExpressionType.Goto:
                return VisitGoto();
            case ExpressionType.Index:
                return VisitIndex();
            case ExpressionType.Invoke:
                return VisitInvocation();
            case ExpressionType.Label:
                return VisitLabel();
            case ExpressionType.ListInit:
                return VisitListInit();
            case ExpressionType.Loop:
                return VisitLoop();
            case ExpressionType.MemberInit:
                return VisitMemberInit();
            case ExpressionType.NewArrayInit:
            case ExpressionType.NewArrayBounds:
                return VisitNewArray(nodeType);
            case ExpressionType.RuntimeVariables:
                return VisitRuntimeVariables();
            case ExpressionType.Switch:
                return VisitSwitch();
            case ExpressionType.Try:
                return VisitTry();

            case ExpressionType.TypeIs:
            case ExpressionType.TypeEqual:
                return VisitTypeBinary(nodeType);

            // Extension and Dynamic nodes have no encoding here, so the reader stops with an
            // exception rather than guessing their layout.
            case ExpressionType.Extension:
                throw Exceptions.Expressions_EpressionExtensionsNotSupported();
            case ExpressionType.Dynamic:
                throw Exceptions.Expressions_DynamicEpressionsNotSupported();
            default:
                throw Exceptions.Expressions_ExpressionTypeNotSupported(nodeType);
        }
    }
    
    private Expression VisitBinary(ExpressionType nodeType)
    {
        // Left, right, lifted flag and method are always read in this order, even when no method
        // follows. Skipping the flag would misalign every later field.
        var left = ReadExpressionNotNull();
        var right = ReadExpressionNotNull();
        var isLiftedToNull = ReadBoolean();
        var method = ReadMethod();
        
        // Without a method, MakeBinary infers the operator implementation and the lifted flag that
        // was read is ignored.
        return method is null
            ? Expression.MakeBinary(nodeType, left, right)
            : Expression.MakeBinary(nodeType, left, right, isLiftedToNull, method);
    }

    private Expression VisitBlock()
    {
        // The block's result type comes first, then its expressions, then its variables, which
        // must all be parameter nodes.
        var type = ReadTypeNotNull();
        var expressions = ReadExpressions();
        // Cast is deferred, so a non-parameter entry only fails when Expression.Block enumerates
        // the variables.
        var variables = ReadExpressions().Cast<ParameterExpression>();

        return Expression.Block(type, variables, expressions);
    }

    private Expression VisitConditional()
    {
        // The type is passed explicitly, so a conditional typed as void can have branches of
        // different types.
        var type = ReadTypeNotNull();
        var test = ReadExpressionNotNull();
        var ifTrue = ReadExpressionNotNull();
        var ifFalse = ReadExpressionNotNull();

        return Expression.Condition(test, ifTrue, ifFalse, type);
    }

    private Expression VisitConstant()
    {
        // The constant's type is read before its value because the serializer needs the declared
        // type to decode the value.
        var type = ReadTypeNotNull();
        var value = ReadValue(type);
        
        return Expression.Constant(value, type);
    }

    private Expression VisitDebugInfo()
    {
        var fileName = ReadString().GetValueOrEmpty();
        // Three GUIDs follow the file name: language, then encoding, then vendor. The four packed
        // integers after them are start line, start column, end line and end column.
        var language = ReadGuid();
        var encoding = ReadGuid();
        var vendor = ReadGuid();
        var documentInfo = Expression.SymbolDocument(fileName, language, encoding, vendor);
        var startLine = ReadPackedInt32();
        var startColumn = ReadPackedInt32();
        var endLine = ReadPackedInt32();
        var endColumn = ReadPackedInt32();
        
        return Expression.DebugInfo(documentInfo, startLine, startColumn, endLine, endColumn);
    }

    private Expression VisitDefault()
    {
        var type = ReadTypeNotNull();
        return Expression.Default(type);
    }
    
    private Expression VisitGoto()
    {
        // The goto kind is a packed integer cast directly to GotoExpressionKind. The target is
        // required, the type is always present, and the carried value is optional.
        var kind = (GotoExpressionKind)ReadPackedInt32();
        var target = ReadLabelTargetNotNull();
        var type = ReadTypeNotNull();
        var value = ReadExpression();
        
        return Expression.MakeGoto(kind, target, value, type);
    }
    
    private Expression VisitIndex()
    {
        // The instance and the indexer property are both optional. When no member is present the
        // cast yields null, and MakeIndex then builds an array access instead of an indexer call.
        var instance = ReadExpression();
        var property = (PropertyInfo)ReadMember()!;
        var arguments = ReadExpressions();
        
        return Expression.MakeIndex(instance, property, arguments);
    }
    
    private Expression VisitInvocation()
    {
        var expression = ReadExpressionNotNull();
        var arguments = ReadExpressions();
        
        return Expression.Invoke(expression, arguments);
    }

    private Expression VisitLabel()
    {
        var target = ReadLabelTargetNotNull();
        var defaultValue = ReadExpression();
        
        return Expression.Label(target, defaultValue);
    }
    
    private Expression VisitLambda()
    {
        var lambdaType = ReadTypeNotNull();
        var name = ReadString();
        var tailCall = ReadBoolean();
        // The body is read before the parameter list. Any parameter used in the body is first
        // created while reading the body, and the id cache makes the parameter list resolve to
        // those same instances.
        var body = ReadExpressionNotNull();
        var parameters = ReadExpressions().Cast<ParameterExpression>();
        return Expression.Lambda(lambdaType, body, name, tailCall, parameters); 
    }

    private Expression VisitListInit()
    {
        // The hard cast throws InvalidCastException if the encoded node is anything other than a
        // New expression.
        var newExpression = (NewExpression)ReadExpressionNotNull();
        var initializers = ReadElementInits();
        return Expression.ListInit(newExpression, initializers);
    }
    
    private Expression VisitLoop()
    {
        var bodyExpression = ReadExpressionNotNull();
        // Both loop targets are optional. A null break or continue target means the loop has no
        // such label.
        var breakTarget = ReadLabelTarget();
        var continueTarget = ReadLabelTarget();
        return Expression.Loop(bodyExpression, breakTarget, continueTarget);
    }
    
    private Expression VisitMember()
    {
        // A missing instance expression denotes a static field or property access.
        var expression = ReadExpression();
        var member = ReadMemberNotNull();
        
        return Expression.MakeMemberAccess(expression, member);
    }

    private Expression VisitMemberInit()
    {
        var newExpression = (NewExpression)ReadExpressionNotNull();
        var bindings = ReadMemberBindings();
        return Expression.MemberInit(newExpression, bindings);
    }

    private Expression VisitMethodCall()
    {
        // The method, including any generic type arguments, is read before the instance. A null
        // instance selects the static Call overloads.
        var method = ReadMethodNotNull();
        var instance = ReadExpression();
        var arguments = ReadExpressions();

        if (instance is null)
        {
            return arguments.Length == 0
                ? Expression.Call(method, Array.Empty<Expression>())
                : Expression.Call(method, arguments);
        }
        
        return arguments.Length == 0
            ? Expression.Call(instance, method)
            : Expression.Call(instance, method, arguments);
    }
    
    private Expression VisitNew()
    {
        var type = ReadTypeNotNull();
        // Type, constructor, members and arguments are always read in this order, even when some
        // are unused.
        var constructor = ReadConstructor();
        var members = ReadMembers();
        var arguments = ReadExpressions();

        // With no constructor only the type is used, which is how a value type is created with its
        // default constructor.
        if (constructor is null)
        {
            return Expression.New(type);
        }

        // Members are only passed when there are arguments, for example an anonymous type whose
        // constructor arguments map to its properties.
        return arguments.Length == 0
            ? Expression.New(constructor)
            : members.Length == 0
            ? Expression.New(constructor, arguments)
            : Expression.New(constructor, arguments, members);
    }
    
    private Expression VisitNewArray(ExpressionType nodeType)
    {
        // The type is the element type. For NewArrayInit the expressions are the elements; for
        // NewArrayBounds they are the dimension lengths.
        var type = ReadTypeNotNull();
        var arguments = ReadExpressions();

        return nodeType switch
        {
            ExpressionType.NewArrayInit => Expression.NewArrayInit(type, arguments),
            ExpressionType.NewArrayBounds => Expression.NewArrayBounds(type, arguments),
            _ => throw InvalidOperation($"Invalid node: {nodeType}")
        };
    }

    private Expression VisitParameter()
    {
        // On a cache hit the name and type are not in the stream. Only the first occurrence of an
        // id carries them. For example, id 3 seen first reads its name and type, and a later id 3
        // returns that same instance after reading just the id.
        return ReadCachedExpression(() =>
        {
            var name = ReadString();
            var type = ReadTypeNotNull();
            return Expression.Parameter(type, name);
        });
    }

    private Expression VisitRuntimeVariables()
    {
        var expressions = ReadExpressions().Cast<ParameterExpression>();
        return Expression.RuntimeVariables(expressions);
    }

    private Expression VisitSwitch()
    {
        // The switch result type, default body and comparison method are optional, while the
        // switch value is required.
        var type = ReadType();
        var switchValue = ReadExpressionNotNull();
        var defaultBody = ReadExpression();
        var method = ReadMethod();
        var switchCases = ReadSwitchCases();

        return Expression.Switch(type, switchValue, defaultBody, method, switchCases);
    }
    
    private Expression VisitTry()
    {
        // Fault and finally are optional, and the handler list may be empty. MakeTry enforces the
        // valid combinations.
        var type = ReadType();
        var body = ReadExpressionNotNull();
        var fault = ReadExpression();
        var @finally = ReadExpression();
        var handlers = ReadCatchBlocks();

        return Expression.MakeTry(type, body, fault, @finally, handlers);
    }
    
    private Expression VisitTypeBinary(ExpressionType nodeType)
    {
        var expression = ReadExpressionNotNull();
        var typeOperand = ReadTypeNotNull();

        return nodeType switch
        {
            ExpressionType.TypeIs => Expression.TypeIs(expression, typeOperand),
            ExpressionType.TypeEqual => Expression.TypeEqual(expression, typeOperand),
            _ => throw InvalidOperation($"Invalid node: {nodeType}")
        };
    }

    private Expression VisitUnary(ExpressionType nodeType)
    {
        // The type precedes the operand, and the operand is optional, which a rethrow (Throw with
        // no operand) relies on.
        var type = ReadTypeNotNull();
        var operand = ReadExpression();
        var method = ReadMethod();

        // Without a method, MakeUnary picks the built-in operator or conversion for the operand
        // and type.
        if (method is null)
        {
            return Expression.MakeUnary(nodeType, operand, type);
        }

        return Expression.MakeUnary(nodeType, operand, type, method);
    }

    private object? ReadValue(Type type)
    {
        // Constant values are decoded by the shared serializer with type information enabled, so
        // the stream can hold a runtime type that differs from the declared one.
        return _serializer.Read(type, encodeTypeInfo: true);
    }

    private Expression ReadCachedExpression(Func<Expression> func)
    {
        // The id is read before the lookup, so a cached node costs only its id in the stream. On a
        // miss, func must consume the node's remaining fields before the result is stored.
        var id = ReadPackedInt32();
        if (_expressionMap.TryGetValue(id, out var expression))
        {
            return expression;
        }
        expression = func();
        _expressionMap.Add(id, expression);
        return expression;
    }
    
    private Expression? ReadExpression()
    {
        // A false presence flag means a null child, and nothing further is read for it.
        return ReadBoolean()
            ? Visit()
            : null;
    }

    private Expression ReadExpressionNotNull([CallerMemberName] string? caller = null)
    {
        // The calling method's name is put into the message, so a missing child points to the node
        // kind being decoded.
        return ReadBoolean()
            ? Visit()
            : throw new InvalidOperationException(caller + ": Missing expression.");
    }

    private Expression[] ReadExpressions()
    {
        // Elements of an expression list carry presence flags too, but each one must be present.
        return ReadCollection(() => ReadExpressionNotNull());
    }
    
    private Type? ReadType()
    {
        return ReadBoolean()
            ? _serializer.ReadType()
            : null;
    }

    private Type ReadTypeNotNull([CallerMemberName] string? caller = null)
    {
        return ReadBoolean()
            ? _serializer.ReadType()
            : throw new InvalidOperationException(caller + ": Missing type.");
    }
    
    private Type[] ReadTypes()
    {
        return ReadCollection(() => ReadTypeNotNull());
    }

    private MemberInfo? ReadMember()
    {
        return ReadBoolean()
            ? _serializer.ReadMember()
            : null;
    }

    private MemberInfo ReadMemberNotNull([CallerMemberName] string? caller = null)
    {
        return ReadBoolean()
            ? _serializer.ReadMember()
            : throw new InvalidOperationException(caller + ": Missing member.");
    }
    
    private MemberInfo[] ReadMembers()
    {
        return ReadCollection(() => ReadMemberNotNull());
    }
    
    private ConstructorInfo? ReadConstructor()
    {
        // A present member that is not a constructor makes this cast throw InvalidCastException.
        return (ConstructorInfo?)ReadMember();
    }
    
    private MethodInfo? ReadMethod()
    {
        // The count of type arguments is always read, even when the method is absent, to keep the
        // stream aligned.
        var method = (MethodInfo?)ReadMember();
        var typeParameters = ReadTypes();

        // Only a generic method with type arguments is closed with MakeGenericMethod. For example,
        // a definition with two type parameters plus an encoded list of two types yields the
        // constructed method, while an empty list returns the member unchanged.
        if (method is not null && method.IsGenericMethod && typeParameters.Length > 0)
        {
            method = method.MakeGenericMethod(typeParameters);
        }

        return method;
    }

    private MethodInfo ReadMethodNotNull()
    {
        // Same layout as ReadMethod, but the member is required and a non-method member fails the
        // cast.
        var method = (MethodInfo)ReadMemberNotNull();
        var typeParameters = ReadTypes();

        if (method.IsGenericMethod && typeParameters.Length > 0)
        {
            method = method.MakeGenericMethod(typeParameters);
        }

        return method;
    }

    private LabelTarget? ReadLabelTarget()
    {
        if (!ReadBoolean())
            return null;

        return ReadLabelTargetCore();
    }
    
    private LabelTarget ReadLabelTargetNotNull([CallerMemberName] string? caller = null)
    {
        if (!ReadBoolean())
            throw new InvalidOperationException(caller + ": Missing label target.");

        return ReadLabelTargetCore();
    }

    private LabelTarget ReadLabelTargetCore()
    {
        // As with parameters, a cache hit reads only the id, and the label's type and name follow
        // only on its first occurrence.
        var id = ReadPackedInt32();
        if (_labelMap.TryGetValue(id, out var label))
            return label;

        var type = ReadType();
        var name = ReadString();

        // A missing type creates a void label through the name-only overload.
        label = type is null ? Expression.Label(name) : Expression.Label(type, name);
        _labelMap.Add(id, label);
        return label;
    }

    private ElementInit ReadElementInit()
    {
        // Each element initializer is an Add-style method followed by its argument list.
        var method = ReadMethodNotNull();
        var arguments = ReadExpressions();
        return Expression.ElementInit(method, arguments);
    }

    private ElementInit[] ReadElementInits()
    {
        return ReadCollection(ReadElementInit);
    }

    private MemberBinding ReadMemberBinding()
    {
        // The binding kind and the member come first, and the kind decides which payload follows.
        var type = (MemberBindingType)ReadPackedInt32();
        var member = ReadMemberNotNull();

        switch (type)
        {
            case MemberBindingType.Assignment:
                {
                    var expression = ReadExpressionNotNull();
                    return Expression.Bind(member, expression);
                }
            case MemberBindingType.ListBinding:
                {
                    var initializers = ReadElementInits();
                    return Expression.ListBind(member, initializers);
                }
            case MemberBindingType.MemberBinding:
                {
                    // Nested member bindings recurse through ReadMemberBindings, so a binding tree
                    // of any depth is read depth-first.
                    var bindings = ReadMemberBindings();
                    return Expression.MemberBind(member, bindings);
                }
            default:
                throw new InvalidOperationException($"Invalid member binding type: {type}");
        }
    }

    private MemberBinding[] ReadMemberBindings()
    {
        return ReadCollection(ReadMemberBinding);
    }
    
    private SwitchCase ReadSwitchCase()
    {
        // SwitchCase takes the case body as its first argument and the test values after it. The
        // single expression read first therefore becomes the case body, and the list read second
        // becomes the test values.
        var testValue = ReadExpressionNotNull();
        var body = ReadExpressions();

        return Expression.SwitchCase(testValue, body);
    }

    private SwitchCase[] ReadSwitchCases()
    {
        return ReadCollection(ReadSwitchCase);
    }

    private CatchBlock ReadCatchBlock()
    {
        // Exception type, optional variable, body and optional filter, in that order. The variable
        // must be a parameter node, or the cast throws.
        var type = ReadTypeNotNull();
        var test = (ParameterExpression?)ReadExpression();
        var body = ReadExpressionNotNull();
        var filter = ReadExpression();
        return Expression.MakeCatchBlock(type, test, body, filter);
    }

    private CatchBlock[] ReadCatchBlocks()
    {
        return ReadCollection(ReadCatchBlock);
    }

    private T[] ReadCollection<T>(Func<T> func)
    {
        // Every list starts with its packed count. Zero returns the shared empty array without
        // calling func, and a negative count makes the array allocation throw.
        var count = ReadPackedInt32();

        if (count == 0)
        {
            return Array.Empty<T>();
        }
        
        var result = new T[count];
        for (var i = 0; i < count; i++)
        {
            // Elements are read strictly in order, since each call consumes the next bytes of the
            // stream.
            result[i] = func();
        }

        return result;
    }

    /// <summary>
    /// These wrappers forward to the underlying reader, so all primitive reads share one stream
    /// position.
    /// </summary>
    private string? ReadString()
    {
        return _reader.ReadString();
    }

    private bool ReadBoolean()
    {
        return _reader.ReadBoolean();
    }

    private int ReadPackedInt32()
    {
        return _reader.ReadPackedInt32();
    }
    
    private Guid ReadGuid()
    {
        return _reader.ReadGuid();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static InvalidOperationException InvalidOperation(string message, [CallerMemberName] string? caller = null)
    {
        return new InvalidOperationException(caller + ": " + message);
    }
}
