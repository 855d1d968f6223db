/*
 * Rebuilds a System.Linq.Expressions tree from a binary stream, reading primitives through
 * DataReader and passing types, members and constant values to InternalBinarySerializer. Read
 * starts at Visit, which reads a packed node-type code and dispatches to one Visit method per node
 * kind; each reads its fields in a fixed order and reads child nodes recursively through
 * ReadExpression, so the stream must follow exactly the order these methods read. Optional items
 * carry a leading boolean presence flag and arrays a packed count. Parameters and label targets
 * are stored by a packed id in two maps that last as long as the reader, so every later reference
 * to an id yields the same object, as expression trees require.
 */
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;

using Weldevik.Diagnostics;
using Weldevik.IO;

namespace Weldevik.Serialization.Binary.Expressions
{
    internal class ExpressionReader
    {
        /// <summary>
        /// Resolves types and members from the stream and decodes constant values; this class reads
        /// only node structure, flags, counts, ids and strings itself.
        /// </summary>
        private readonly InternalBinarySerializer _serializer;
        private readonly DataReader _reader;
        private readonly Type _expressionType;

        /// <summary>
        /// Maps a parameter's stream id to the ParameterExpression built when that id was first
        /// read. It is never cleared, so a second Read on the same instance would hand back the
        /// first call's parameters for matching ids.
        /// </summary>
        private readonly Dictionary<int, Expression> _expressionMap;
        /// <summary>
        /// Same id-to-object role as the parameter map, but for LabelTarget, so a goto and its
        /// label share one target.
        /// </summary>
        private readonly Dictionary<int, LabelTarget> _labelMap;

        public ExpressionReader(InternalBinarySerializer serializer, DataReader reader, Type expressionType)
        {
            _serializer = serializer;
            _reader = reader;
            _expressionType = expressionType;

            _expressionMap = new Dictionary<int, Expression>();
            _labelMap = new Dictionary<int, LabelTarget>();
        }

        /// <summary>
        /// Hidden from the debugger; shows the reader's position and length to locate where
        /// decoding stopped.
        /// </summary>
        [DebuggerHidden]
        public override string ToString()
        {
            return $"{this.GetType().Name}; {nameof(_reader.Position)}={_reader.Position}; {nameof(_reader.Length)}={_reader.Length}";
        }

        /// <summary>
        /// The root node is read directly through Visit, with no presence flag in front of it,
        /// unlike every child node.
        /// </summary>
        public Expression Read()
        {
            return Visit();
        }

        private Expression Visit()
        {
            // The code is the ExpressionType enum value, packed; for example 0 is
            // ExpressionType.Add and leads to VisitBinary.
            var nodeType = (ExpressionType)_reader.ReadPackedInt32();
            switch (nodeType)
            {
                // Every binary operator and compound assignment shares one layout: left, right,
                // lifted flag, method.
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
                // All unary kinds, including Throw and the increment and decrement assignments,
                // share the type, operand, method layout read by VisitUnary.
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
                // Extension and Dynamic nodes get their own exceptions; any other unlisted code
                // falls to the default.
                case ExpressionType.Extension:
                    throw Exceptions.Expressions_EpressionExtensionsNotSupported();
                case ExpressionType.Dynamic:
                    throw Exceptions.Expressions_DynamicEpressionsNotSupported();
                default:
                    throw Exceptions.Expressions_ExpressionTypeNotSupported(nodeType);
            }
        }

        /// <summary>
        /// The lifted flag and method are always read, even when they end up unused, so the stream
        /// stays aligned for the next node. With no method, MakeBinary chooses the operator itself
        /// and the lifted flag is dropped.
        /// </summary>
        private Expression VisitBinary(ExpressionType nodeType)
        {
            var left = ReadExpression();
            var right = ReadExpression();
            var isLiftedToNull = ReadBoolean();
            var method = ReadMethod();

            if (method == null)
                return Expression.MakeBinary(nodeType, left, right);

            return Expression.MakeBinary(nodeType, left, right, isLiftedToNull, method);
        }

        private Expression VisitBlock()
        {
            // Variables are stored as ordinary expressions; Cast throws when Block enumerates them
            // if any of them is not a Parameter node.
            var type = ReadType()!;
            var expressions = ReadExpressions();
            var variables = ReadExpressions().Cast<ParameterExpression>()!;
            return Expression.Block(type, variables, expressions);
        }

        private Expression VisitConditional()
        {
            var type = ReadType()!;
            var test = ReadExpression();
            var ifTrue = ReadExpression();
            var ifFalse = ReadExpression();
            return Expression.Condition(test, ifTrue, ifFalse, type);
        }

        private Expression VisitConstant()
        {
            // The type comes first because ReadValue needs it to know how to decode the value that
            // follows.
            var type = ReadType()!;
            var value = ReadValue(type);
            return Expression.Constant(value, type);
        }

        private Expression VisitDebugInfo()
        {
            // A symbol document is its name plus three GUIDs; the four packed ints after it give
            // the start and end line and column.
            var document = ReadString()!;
            var language = ReadGuid();
            var languageVendor = ReadGuid();
            var doctype = ReadGuid();
            var symbolDocumentInfo = Expression.SymbolDocument(document, language, languageVendor, doctype);
            var startLine = ReadPackedInt32();
            var startColumn = ReadPackedInt32();
            var endLine = ReadPackedInt32();
            var endColumn = ReadPackedInt32();
            return Expression.DebugInfo(symbolDocumentInfo, startLine, startColumn, endLine, endColumn);
        }

        private Expression VisitDefault()
        {
            return Expression.Default(ReadType()!);
        }

        private Expression VisitGoto()
        {
            // The goto kind arrives as its enum value; the label target is required, while the
            // type and jump value may each be absent.
            var gotoExpressionKind = (GotoExpressionKind)ReadPackedInt32();
            var labelTarget = ReadLabelTarget()!;
            var type = ReadType();
            var value = ReadExpression();
            return Expression.MakeGoto(gotoExpressionKind, labelTarget, value, type);
        }

        private Expression VisitIndex()
        {
            var instance = ReadExpression();
            // The member is cast to PropertyInfo, so the stored member must be the indexer
            // property; the arguments are the index values.
            var property = (PropertyInfo)ReadMember()!;
            var arguments = ReadExpressions();
            return Expression.MakeIndex(instance, property, arguments);
        }

        private Expression VisitInvocation()
        {
            var expression = ReadExpression()!;
            var arguments = ReadExpressions();
            return Expression.Invoke(expression, arguments);
        }

        private Expression VisitLabel()
        {
            var labelTarget = ReadLabelTarget()!;
            var value = ReadExpression();
            return Expression.Label(labelTarget, value);
        }

        private Expression VisitLambda()
        {
            // The body is read before the parameter list. Parameters used in the body are
            // therefore fully read there, and the list that follows resolves them by id to the
            // same objects, keeping body and signature bound together.
            var type = ReadType()!;
            var name = ReadString();
            var tailCall = ReadBoolean();
            var body = ReadExpression()!;
            var parameters = ReadExpressions().Cast<ParameterExpression>()!;
            return Expression.Lambda(type, body, name, tailCall, parameters);
        }

        private Expression VisitListInit()
        {
            // ListInit and MemberInit both expect a New node next; the cast throws if the stream
            // holds another kind.
            var newExpression = (NewExpression)ReadExpression()!;
            var initializers = ReadElementInits();
            return Expression.ListInit(newExpression, initializers);
        }

        private Expression VisitLoop()
        {
            var body = ReadExpression()!;
            // Both loop labels are optional and stay null when their presence flag is false.
            var breakLabel = ReadLabelTarget();
            var continueLabel = ReadLabelTarget();
            return Expression.Loop(body, breakLabel, continueLabel);
        }

        private Expression VisitMember()
        {
            // The instance is absent for a static field or property, and MakeMemberAccess then
            // builds a static access.
            var expression = ReadExpression();
            var member = ReadMember()!;
            return Expression.MakeMemberAccess(expression, member);
        }

        private Expression VisitMemberInit()
        {
            var newExpression = (NewExpression)ReadExpression()!;
            var bindings = ReadMemberBindings();
            return Expression.MemberInit(newExpression, bindings);
        }

        private Expression VisitMethodCall()
        {
            // Order is method, instance, arguments; an absent instance selects the static Call
            // overloads. ReadCollection gives an empty array for a zero count.
            var method = ReadMethod();
            var instance = ReadExpression();
            var arguments = ReadExpressions();

            if (instance != null)
            {
                if (arguments == null)
                    return Expression.Call(instance, method);
                return Expression.Call(instance, method, arguments);
            }
            else
            {
                if (arguments == null)
                    return Expression.Call(method);
                return Expression.Call(method, arguments);
            }
        }

        private Expression VisitNew()
        {
            // All four fields are always read. Without a constructor the node is the
            // constructorless New(type) form; members are passed only alongside arguments, as for
            // an anonymous type, where new { A = x } gives one argument matched to one member.
            var type = ReadType()!;
            var constructor = ReadConstructor();
            var members = ReadMembers();
            var arguments = ReadExpressions();

            if (constructor == null)
                return Expression.New(type);

            if (arguments.Length != 0)
            {
                if (members.Length != 0)
                    return Expression.New(constructor, arguments, members);
                return Expression.New(constructor, arguments);
            }

            return Expression.New(constructor);
        }

        private Expression VisitNewArray(ExpressionType nodeType)
        {
            // Both array kinds take the element type; the expressions are the elements for
            // NewArrayInit and the lengths of each dimension for NewArrayBounds.
            var type = ReadType()!;
            var expressions = ReadExpressions();

            switch (nodeType)
            {
                case ExpressionType.NewArrayInit:
                    return Expression.NewArrayInit(type, expressions);
                case ExpressionType.NewArrayBounds:
                    return Expression.NewArrayBounds(type, expressions);
            }

            throw new InvalidOperationException(nodeType.ToString());
        }

        private Expression VisitParameter()
        {
            // A local function, so the name and type are read only when the id is new; a repeat
            // reference holds nothing but the id.
            Expression ReadFrom()
            {
                var name = ReadString();
                var type = ReadType()!;
                return Expression.Parameter(type, name);
            }

            return ReadCachedExpression(ReadFrom);
        }

        private Expression VisitRuntimeVariables()
        {
            // Each listed expression must be a Parameter node, normally an id that refers back to
            // one already read.
            return Expression.RuntimeVariables(ReadExpressions().Cast<ParameterExpression>()!);
        }

        private Expression VisitSwitch()
        {
            // Order is result type, switch value, default body, comparison method, cases; Switch
            // accepts a null default body and comparison.
            var type = ReadType()!;
            var switchValue = ReadExpression()!;
            var defaultBody = ReadExpression()!;
            var comparison = ReadMethod()!;
            var cases = ReadSwitchCases();
            return Expression.Switch(type, switchValue, defaultBody, comparison, cases);
        }

        private Expression VisitTry()
        {
            // Order is type, body, finally, fault, handlers; the finally and fault parts may be
            // absent and MakeTry accepts nulls for them.
            var type = ReadType()!;
            var body = ReadExpression()!;
            var @finally = ReadExpression()!;
            var fault = ReadExpression()!;
            var handlers = ReadCatchBlocks();
            return Expression.MakeTry(type, body, @finally, fault, handlers);
        }

        private Expression VisitTypeBinary(ExpressionType nodeType)
        {
            var expression = ReadExpression()!;
            // Unlike most types in this reader, the type operand is always expected, as TypeIs and
            // TypeEqual need it.
            var typeOperand = ReadType()!;

            switch (nodeType)
            {
                case ExpressionType.TypeIs:
                    return Expression.TypeIs(expression, typeOperand);
                case ExpressionType.TypeEqual:
                    return Expression.TypeEqual(expression, typeOperand);
            }

            throw new InvalidOperationException(nodeType.ToString());
        }

        private Expression VisitUnary(ExpressionType nodeType)
        {
            // The result type comes before the operand here, the reverse of binary nodes. A Throw
            // with no operand, a rethrow, reads back a null operand, which MakeUnary accepts.
            var type = ReadType()!;
            var operand = ReadExpression()!;
            var method = ReadMethod();

            if (method == null)
                return Expression.MakeUnary(nodeType, operand, type);

            return Expression.MakeUnary(nodeType, operand, type, method);
        }

        private Expression ReadCachedExpression(Func<Expression> func)
        {
            // The id is read first. On a miss func consumes the rest of the record and the result
            // is stored under that id. For example, id 7 followed by a name and a type builds a
            // parameter, and a later bare 7 returns that same object without reading more bytes.
            var reference = ReadPackedInt32();
            if (_expressionMap.TryGetValue(reference, out var expression))
                return expression;
            expression = func();
            _expressionMap.Add(reference, expression);
            return expression;
        }

        private Expression? ReadExpression()
        {
            // A false flag means the child is null and nothing more of it is in the stream.
            var isAssigned = ReadBoolean();
            if (!isAssigned)
                return null;
            var expression = Visit();
            return expression;
        }

        private Expression[] ReadExpressions()
        {
            // Each element keeps its own presence flag, so a stored array can contain null
            // entries.
            return ReadCollection(ReadExpression!);
        }

        // Value

        private object? ReadValue(Type type)
        {
            // Decoding is left entirely to the serializer, keyed on the constant's declared type.
            return _serializer.Read(type, true);
        }

        private Type? ReadType()
        {
            // A false flag means no type was stored, which callers such as VisitGoto and
            // ReadLabelTarget treat as meaningful.
            var isAssigned = ReadBoolean();
            if (!isAssigned)
                return null;
            return _serializer.ReadType();
        }

        private Type[] ReadTypes()
        {
            return ReadCollection(ReadType!);
        }

        private MemberInfo? ReadMember()
        {
            var isAssigned = ReadBoolean();
            if (!isAssigned)
                return null;
            var member = _serializer.ReadMember();
            return member;
        }

        private MemberInfo[] ReadMembers()
        {
            return ReadCollection(ReadMember!);
        }

        private ConstructorInfo? ReadConstructor()
        {
            // Constructors are stored as ordinary members; the cast throws if the stored member is
            // not a constructor.
            return (ConstructorInfo?)ReadMember();
        }

        private MethodInfo? ReadMethod()
        {
            // A type-argument list always follows the method, with count 0 for none. A generic
            // method definition plus, say, two types becomes the closed method, as
            // Enumerable.Select with two types becomes Select of those two.
            var method = (MethodInfo?)ReadMember();
            var types = ReadTypes();

            if (method != null
                && method.IsGenericMethod
                && types != null
                && types.Length != 0)
            {
                method = method.MakeGenericMethod(types);
            }

            return method;
        }

        private LabelTarget? ReadLabelTarget()
        {
            var isAssigned = ReadBoolean();
            if (!isAssigned)
                return null;

            // A label is read in full once and then only by its id, so every jump reaches the
            // same label.
            var id = ReadPackedInt32();
            if (_labelMap.TryGetValue(id, out var label))
                return label;

            // Type and name follow the id only the first time; without a type the label is built
            // as a void label.
            var type = ReadType();
            var name = ReadString();

            label = type != null ? Expression.Label(type, name) : Expression.Label(name);
            _labelMap.Add(id, label);
            return label;
        }

        private ElementInit? ReadElementInit()
        {
            // An element initializer is the Add-style method followed by its argument expressions.
            var isAssigned = ReadBoolean();
            if (!isAssigned)
                return null;
            var method = ReadMethod()!;
            var expressions = ReadExpressions();
            return Expression.ElementInit(method, expressions);
        }

        private ElementInit[] ReadElementInits()
        {
            return ReadCollection(ReadElementInit!);
        }

        private MemberBinding? ReadMemberBinding()
        {
            var isAssigned = ReadBoolean();
            if (!isAssigned)
                return null;
            // Every binding starts with its kind and member; the rest depends on the kind: one
            // value for Assignment, element initializers for ListBinding, and nested bindings,
            // read recursively, for MemberBinding.
            var bindingType = (MemberBindingType)ReadPackedInt32();
            var member = ReadMember()!;

            switch (bindingType)
            {
                case MemberBindingType.Assignment:
                    {
                        var expression = ReadExpression()!;
                        return Expression.Bind(member, expression);
                    }
                case MemberBindingType.ListBinding:
                    {
                        var initializers = ReadElementInits();
                        return Expression.ListBind(member, initializers);
                    }
                case MemberBindingType.MemberBinding:
                    {
                        var bindings = ReadMemberBindings();
                        return Expression.MemberBind(member, bindings);
                    }
            }

            return null;
        }

        private MemberBinding[] ReadMemberBindings()
        {
            return ReadCollection(ReadMemberBinding!);
        }

        private SwitchCase? ReadSwitchCase()
        {
            var isAssigned = ReadBoolean();
            if (!isAssigned)
                return null;
            // The case body is stored before its test values, matching the argument order of
            // SwitchCase.
            var expression = ReadExpression()!;
            var testValues = ReadExpressions();
            return Expression.SwitchCase(expression, testValues);
        }

        private SwitchCase[] ReadSwitchCases()
        {
            return ReadCollection(ReadSwitchCase!);
        }

        private CatchBlock? ReadCatchBlock()
        {
            var isAssigned = ReadBoolean();
            if (!isAssigned)
                return null;
            // Order is exception type, optional catch variable, body, filter; the variable, when
            // present, must be a Parameter node.
            var test = ReadType()!;
            var variable = (ParameterExpression?)ReadExpression();
            var body = ReadExpression()!;
            var filter = ReadExpression()!;
            return Expression.MakeCatchBlock(test, variable, body, filter);
        }

        private CatchBlock[] ReadCatchBlocks()
        {
            return ReadCollection(ReadCatchBlock!);
        }

        // Collection

        private TItem[] ReadCollection<TItem>(Func<TItem> func)
        {
            // The packed count comes first. Zero returns the shared empty array without calling
            // func; a count of 3 calls func three times in stream order.
            var length = ReadPackedInt32();
            if (length == 0)
                return Array.Empty<TItem>();
            var value = new TItem[length];
            for (var i = 0; i < length; i++)
                value[i] = func();
            return value;
        }

        /// <summary>
        /// These wrappers forward to DataReader; DebuggerStepThrough keeps the debugger from
        /// stopping inside them.
        /// </summary>
        [DebuggerStepThrough]
        private string? ReadString()
        {
            return _reader.ReadString();
        }

        [DebuggerStepThrough]
        private bool ReadBoolean()
        {
            return _reader.ReadBoolean();
        }

        [DebuggerStepThrough]
        private int ReadPackedInt32()
        {
            return _reader.ReadPackedInt32();
        }

        [DebuggerStepThrough]
        private Guid ReadGuid()
        {
            return _reader.ReadGuid();
        }
    }
}
