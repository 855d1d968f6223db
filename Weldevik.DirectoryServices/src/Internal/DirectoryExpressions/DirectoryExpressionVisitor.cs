/*
 * Translates a LINQ expression tree into a DirectoryExpression tree through a stack. Each visit
 * override pushes the translation of the node it handles, and a parent node pops the results of
 * its operands. Calls on DirectoryFunctions, Queryable and Enumerable, and string members reached
 * from the lambda parameter, go to processor objects that hold this visitor and call back into
 * Push, Pop and VisitAndPop. Subtrees that do not depend on the parameter are folded into
 * constants, and And/Or drop constant true or false sides. The tree is visited once, and
 * GetSqlExpression pops the top of the stack as the final condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.DirectoryExpressions.Query;
using Weldevik.DirectoryServices.Internal.Query;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions;

/// <summary>
/// Creates a SelectExpression out of an Expression.
/// </summary>
internal class DirectoryExpressionVisitor<TEntity, TResult> : QueryExpressionVisitor, IQueryText
{
    private readonly SelectExpression<TEntity, TResult> _selectExpression;
    private readonly Expression _expression;
    private readonly DirectoryFunctionsProcessor<TEntity, TResult> _directoryFunctionsProcessor;
    private readonly QueryableMethodProcessor<TEntity, TResult> _queryableMethodProcessor;
    private readonly EnumerableMethodProcessor<TEntity, TResult> _enumerableMethodProcessor;
    private readonly StringMemberProcessor<TEntity, TResult> _stringMemberProcessor;
    /// <summary>
    /// Holds translated operands last-in first-out; a parent pops only what its own children
    /// pushed, so a child that pushes nothing or pushes twice shifts every later pop.
    /// </summary>
    private readonly Stack<DirectoryExpression> _queryExpressionStack = new();
    /// <summary>
    /// Guards against a second traversal, which would push the whole translation again.
    /// </summary>
    private bool _visited;

    /// <summary>
    /// Initializes a new DirectoryExpressionVisitor object.
    /// </summary>
    /// <param name="queryContext"></param>
    /// <param name="selectExpression"></param>
    /// <param name="expression"></param>
    public DirectoryExpressionVisitor( QueryContext queryContext, SelectExpression<TEntity, TResult> selectExpression,
        Expression expression ) : base( queryContext )
    {
        _selectExpression = selectExpression;
        _expression = expression;
        // Each processor gets this visitor so it can visit arguments and push its result onto the
        // shared stack.
        _directoryFunctionsProcessor = new DirectoryFunctionsProcessor<TEntity, TResult>( this );
        _queryableMethodProcessor = new QueryableMethodProcessor<TEntity, TResult>( this );
        _enumerableMethodProcessor = new EnumerableMethodProcessor<TEntity, TResult>( this );
        _stringMemberProcessor = new StringMemberProcessor<TEntity, TResult>( this );
    }

    /// <summary>
    /// Visits this instance.
    /// </summary>
    public void Visit()
    {
        if ( !_visited )
        {
            Visit( _expression );
            _visited = true;
        }
    }

    /// <summary>
    /// Returns the text representation of the query.
    /// </summary>
    /// <returns>LDAP Query.</returns>
    public string ToQueryString()
    {
        Visit();
        // Yields an empty string when nothing was pushed.
        return GetSqlExpression()?.ToQueryString() ?? string.Empty;
    }

    /// <summary>
    /// To WHERE sql expression.
    /// </summary>
    /// <returns></returns>
    public DirectoryExpression GetSqlExpression()
    {
        // The top entry is popped, so each call consumes it; because Visit runs only once, a
        // second call gets the next entry down, or default once the stack is empty.
        if ( _queryExpressionStack.Count <= 0 )
        {
            return default;
        }

        return AsCondition( _queryExpressionStack.Pop() );
    }

    /// <summary>
    /// A bool member standing alone as a condition, as in x.Active or !x.Active, is compared with true.
    /// </summary>
    private DirectoryExpression AsCondition( DirectoryExpression expression )
        => expression is DirectoryMetaMemberExpression && expression.ExpressionType == typeof( bool )
            ? DirectoryExpression.MakeEqual( QueryContext, expression, DirectoryExpression.MakeConstant( QueryContext, typeof( bool ), true ) )
            : expression;

    /// <summary>
    /// Visit ConstantExpression
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    protected override Expression VisitConstant( ConstantExpression node )
    {
        // A constant IQueryable reaching this override is treated as a nested query and rejected.
        if ( node.Value is IQueryable )
        {
            throw new InvalidOperationException( "Subqueries are not supported" );
        }

        // Any other constant, null included, is pushed with node.Type, so a null value still
        // carries its static type.
        Push( DirectoryExpression.MakeConstant( QueryContext, node.Type, node.Value ) );
        return node;
    }

    /// <summary>
    /// Visit MemberExpression
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    protected override Expression VisitMember( MemberExpression node )
    {
        var member = node.Member;
        // Folding is tried first: a member chain such as a captured local that EvaluateConstant
        // turns into a constant is pushed as that value, and the folded constant replaces the
        // node.
        var constantExpression = node.EvaluateConstant();
        if ( constantExpression != null )
        {
            Push( DirectoryExpression.MakeConstant( QueryContext, constantExpression.Type, constantExpression.Value ) );
            return constantExpression;
        }

        // A member reached from the lambda parameter on string, such as x.Name.Length, goes to the
        // string processor; members of other declaring types give null and fall through.
        if ( node.FindParameterExpression() != null )
        {
            var result = EvaluateMappedMemberMember( node );
            if ( result != null ) return result;
        }

        // A direct member such as x.Name is looked up in the meta model; an unmapped member falls
        // through to the chain handling below.
        if ( node.Expression is ParameterExpression parameterExpression )
        {
            var type = parameterExpression.Type;
            var metaType = MetaModel.GetMetaType( type );
            var metaMember = metaType?.GetMember( member );
            if ( metaMember != null )
            {
                Push( DirectoryExpression.MakeMember( QueryContext, metaMember ) );
                return node;
            }
        }

        // For a chain such as x.A.B the list is built root first, [x.A, x.A.B]. Each member is
        // looked up against its own declaring type, and the deepest mapped one is pushed: B if it
        // is mapped, otherwise A.
        if ( node.Expression is MemberExpression memberExpression )
        {
            var members = new List<MemberExpression>();
            var current = node;
            while ( current != null )
            {
                members.Insert(0, current );
                current = current.Expression as MemberExpression;
            }

            DirectoryMetaMemberExpression directoryMetaMemberExpression = null;
            foreach ( var memberExpression2 in members )
            {
                var declaringType = memberExpression2.Expression?.Type;
                if ( declaringType != null )
                {
                    var metaMember = Context.MetaModel.GetMetaType( declaringType )
                        ?.GetMember( memberExpression2.Member );

                    if ( metaMember != null )
                    {
                        directoryMetaMemberExpression = DirectoryExpression.MakeMember( QueryContext, metaMember );
                    }
                }
            }

            if ( directoryMetaMemberExpression != null )
            {
                Push( directoryMetaMemberExpression );
                return node;
            }
        }
        
        // Reached when neither folding nor any lookup found a mapping; the message names the
        // declaring type and member.
        throw new InvalidOperationException( "Member not mapped: " + member.DeclaringType?.FullName + "." + member.Name );
    }

    /// <summary>
    ///  Visit MethodCallExpression
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    protected override Expression VisitMethodCall( MethodCallExpression node )
    {
        var methodInfo = node.Method;

        // Dispatch compares the declaring type exactly, so only methods declared on these types go
        // to each processor.
        if ( methodInfo.DeclaringType == typeof( DirectoryFunctions ) )
        {
            return _directoryFunctionsProcessor.Execute( node );
        }

        if ( methodInfo.DeclaringType == typeof( Queryable ) )
        {
            return _queryableMethodProcessor.Execute( node );
        }

        if ( methodInfo.DeclaringType == typeof( Enumerable ) )
        {
            return _enumerableMethodProcessor.Execute( node );
        }

        // Calls that reach the parameter are tried as Nullable or string members first; anything
        // else returns null and continues.
        if ( node.FindParameterExpression() != null )
        {
            var result = EvaluateMappedMemberMethodCall( node );
            if ( result != null ) return result;
        }

        if ( methodInfo.IsStatic )
        {
            var result = EvaluateStaticMethod( node );
            if ( result != null ) return result;
        }
        else
        {
            var result = EvaluateInstanceMethod( node );
            if ( result != null ) return result;
        }

        // Calls with a constant receiver, or a receiver that does not reach the lambda parameter
        // such as a captured local, are folded; any other call ends in the exception below.
        if ( node.Object is ConstantExpression || node.FindParameterExpression() == null )
        {
            var constantExpression = node.EvaluateConstant();
            if ( constantExpression != null )
            {
                Push( DirectoryExpression.MakeConstant( QueryContext, constantExpression.Type, constantExpression.Value ) );
                return constantExpression;
            }
        }

        if ( node.Object == null )
        {
            var constantExpression = node.EvaluateConstant();
            if ( constantExpression != null )
            {
                Push( DirectoryExpression.MakeConstant( QueryContext, constantExpression.Type, constantExpression.Value ) );
                return constantExpression;
            }
        }

        // Only calls that no processor handled and that could not be folded reach this point.
        throw new InvalidOperationException( "Invalid method" );
    }

    /// <summary>
    /// Visit NewExpression
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    protected override Expression VisitNew( NewExpression node )
    {
        // A constructor whose arguments fold, such as new TimeSpan(1, 0, 0), becomes one constant
        // value.
        var constantExpression = node.EvaluateConstant();
        if ( constantExpression != null )
        {
            Push( DirectoryExpression.MakeConstant( QueryContext, constantExpression.Type, constantExpression.Value ) );
            return constantExpression;
        }

        // Otherwise the base visitor handles the node, and nothing is pushed here for it.
        return base.VisitNew( node );
    }

    /// <summary>
    /// Visit UnaryExpression
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    protected override Expression VisitUnary( UnaryExpression node )
    {
        // The operand must push exactly one entry; it is popped straight away so the stack stays
        // level.
        Visit( node.Operand );
        var operand = Pop();
        if ( operand == null )
        {
            // A null pop means the operand pushed nothing.
            throw new InvalidOperationException();
        }

        if ( operand is DirectoryConstantExpression operandConstant )
        {
            // A constant operand is evaluated now, so -5 or a conversion of a captured value
            // becomes a single constant.
            return EvaluateConstantUnaryExpression( node.NodeType, operandConstant, node.Type );
        }

        if ( node.NodeType == ExpressionType.Not )
        {
            return Not( node, operand );
        }

        // Any other unary operator over a non-constant operand, such as a Convert around a mapped
        // member, is rejected.
        throw Errors.NotSupported_UnaryOperator( node );
    }

    /// <summary>
    /// Visit BinaryExpression
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    protected override Expression VisitBinary( BinaryExpression node )
    {
        // Left is visited and popped before right, so each side's result is taken before the other
        // side can push.
        Visit( node.Left );
        var left = Pop();
        Visit( node.Right );
        var right = Pop();

        if ( left == null || right == null )
        {
            throw new InvalidOperationException();
        }

        if ( left is DirectoryConstantExpression leftConstant )
        {
            if ( right is DirectoryConstantExpression rightConstant )
            {
                // When both sides are constants the operation runs now: 2 + 3 pushes 5, and 1 == 1
                // pushes true, which And/Or can then simplify.
                return EvaluateConstantBinaryExpression( node.NodeType, leftConstant, rightConstant );
            }
        }

        // A filter names the attribute first, so a constant on the left of a comparison moves to the
        // right and an ordering is mirrored: 4000 < x becomes x > 4000.
        var nodeType = node.NodeType;
        if ( left is DirectoryConstantExpression && nodeType is ExpressionType.Equal or ExpressionType.NotEqual
            or ExpressionType.GreaterThan or ExpressionType.GreaterThanOrEqual or ExpressionType.LessThan or ExpressionType.LessThanOrEqual )
        {
            ( left, right ) = ( right, left );
            nodeType = nodeType switch
            {
                ExpressionType.GreaterThan => ExpressionType.LessThan,
                ExpressionType.GreaterThanOrEqual => ExpressionType.LessThanOrEqual,
                ExpressionType.LessThan => ExpressionType.GreaterThan,
                ExpressionType.LessThanOrEqual => ExpressionType.GreaterThanOrEqual,
                _ => nodeType
            };
        }

        // Both the bitwise and short-circuit forms go to And/Or, which choose between logical and
        // bitwise by the result type.
        switch ( nodeType )
        {
            case ExpressionType.And:
            case ExpressionType.AndAlso:
                return And( node, left, right );
            case ExpressionType.Or:
            case ExpressionType.OrElse:
                return Or( node, left, right );
            case ExpressionType.Equal:
                return Equal( node, left, right );
            case ExpressionType.NotEqual:
                return NotEqual( node, left, right );
            case ExpressionType.GreaterThan:
                return GreaterThan( node, left, right );
            case ExpressionType.GreaterThanOrEqual:
                return GreaterThanOrEqual( node, left, right );
            case ExpressionType.LessThan:
                return LessThan( node, left, right );
            case ExpressionType.LessThanOrEqual:
                return LessThanOrEqual( node, left, right );
            default:
                throw Errors.NotSupported_BinaryOperator( node );
        }
    }

    /// <summary>
    /// Pushes the specified expression onto the stack.
    /// </summary>
    /// <param name="expression"></param>
    public void Push( DirectoryExpression expression )
    {
        _queryExpressionStack.Push( expression );
    }
    
    /// <summary>
    /// Pop this instance.
    /// </summary>
    /// <returns></returns>
    public DirectoryExpression Pop()
    {
        // An empty stack gives default instead of throwing; callers such as VisitUnary and
        // VisitBinary turn that into an exception.
        return _queryExpressionStack.Count > 0 ? _queryExpressionStack.Pop() : default;
    }

    /// <summary>
    /// Visit and pop this instance.
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public DirectoryExpression VisitAndPop( Expression node )
    {
        // The result is null if the node pushed nothing.
        Visit( node );
        return Pop();
    }

    /// <summary>
    /// Visit and pop a list of expressions.
    /// </summary>
    /// <param name="nodes"></param>
    /// <returns></returns>
    public DirectoryExpression[] VisitAndPop( IList<Expression> nodes )
    {
        if ( nodes == null )
        {
            // A null list gives an empty array; entries in the result can be null for nodes that
            // pushed nothing.
            return Array.Empty<DirectoryExpression>();
        }

        // Results keep the order of the nodes because each node is popped right after it is
        // visited.
        var queryExpressions = new DirectoryExpression[nodes.Count];
        for ( var index = 0; index < nodes.Count; index++ )
        {
            var node = nodes[index];
            Visit( node );
            queryExpressions[index] = Pop();
        }

        return queryExpressions;
    }

    /// <summary>
    /// Rewrite Method and push to the queryExpressionStack.
    /// </summary>
    /// <param name="expressionType"></param>
    /// <param name="func"></param>
    /// <param name="argument"></param>
    public void InvokeProviderMethodAndPushLiteral( Type expressionType, Func<string, string> func, Expression argument )
    {
        // The argument is translated to query text and passed to func; an argument that pushes
        // nothing hands null to func.
        var expression = VisitAndPop( argument );
        var result = func( expression?.ToQueryString() );
        if ( result == null )
        {
            throw Errors.Method_Does_Not_Return_A_Valid_Value( func.Method );
        }

        // The returned text is pushed as a literal, not as a constant, so the folding checks that
        // look for constants do not treat it as a value.
        Push( DirectoryExpression.MakeLiteral( QueryContext, expressionType, result ) );
    }

    /// <summary>
    /// Rewrite Method and push to the queryExpressionStack.
    /// </summary>
    /// <param name="expressionType"></param>
    /// <param name="func"></param>
    /// <param name="argument1"></param>
    /// <param name="argument2"></param>
    public void InvokeProviderMethodAndPushLiteral( Type expressionType, Func<string, string, string> func,
        Expression argument1, Expression argument2 )
    {
        // Arguments are visited and popped in order, so func gets the first argument's text first.
        var expression1 = VisitAndPop( argument1 );
        var expression2 = VisitAndPop( argument2 );
        var result = func( expression1?.ToQueryString(), expression2?.ToQueryString() );
        if ( result == null )
        {
            throw Errors.Method_Does_Not_Return_A_Valid_Value( func.Method );
        }

        Push( DirectoryExpression.MakeLiteral( QueryContext, expressionType, result ) );
    }

    /// <summary>
    /// Evaluates the UnaryExperssion based on the operand
    /// </summary>
    /// <param name="expressionType"></param>
    /// <param name="operand"></param>
    /// <param name="resultingType"></param>
    /// <returns></returns>
    private Expression EvaluateConstantUnaryExpression( ExpressionType expressionType,
        DirectoryConstantExpression operand,
        Type resultingType )
    {
        // A LINQ unary over the constant is built, compiled and run: Negate over 5 gives -5. Each
        // fold compiles a delegate, and an exception from the operator comes out of DynamicInvoke
        // wrapped in TargetInvocationException.
        var operandExpression = Expression.Constant( operand.Value, operand.ExpressionType );
        var unaryExpression = Expression.MakeUnary( expressionType, operandExpression, resultingType );
        var value = Expression.Lambda( unaryExpression ).Compile().DynamicInvoke();
        Push( DirectoryExpression.MakeConstant( QueryContext, resultingType, value ) );
        return Expression.Constant( value, unaryExpression.Type );
    }

    /// <summary>
    /// Evaluates the BinaryExpression based on its left and right sides.
    /// </summary>
    /// <param name="expressionType"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    private Expression EvaluateConstantBinaryExpression( ExpressionType expressionType,
        DirectoryConstantExpression left,
        DirectoryConstantExpression right )
    {
        var leftExpression = Expression.Constant( left.Value, left.ExpressionType );
        var rightExpression = Expression.Constant( right.Value, right.ExpressionType );
        // MakeBinary needs operand types the operator accepts for each other; an operator failure
        // such as integer division by zero comes out of DynamicInvoke wrapped in
        // TargetInvocationException.
        var binaryExpression = Expression.MakeBinary( expressionType, leftExpression, rightExpression );
        var value = Expression.Lambda( binaryExpression ).Compile().DynamicInvoke();
        Push( DirectoryExpression.MakeConstant( QueryContext, binaryExpression.Type, value ) );
        return Expression.Constant( value, binaryExpression.Type );
    }
    
    /// <summary>
    /// Evaluates Mapped Member Member
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    private Expression EvaluateMappedMemberMember( MemberExpression node )
    {
        // Only string members are handled; null sends the caller on to the meta model lookups.
        if ( node.Member.DeclaringType == typeof( string ) )
        {
            return _stringMemberProcessor.Execute( node );
        }

        return null;
    }

    /// <summary>
    /// Evaluates Mapped Member MethodCall
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    private Expression EvaluateMappedMemberMethodCall( MethodCallExpression node )
    {
        var methodInfo = node.Method;
        var methodName = methodInfo.Name;

        if ( methodInfo.DeclaringType.IsNullable() )
        {
            // For x.Flag.GetValueOrDefault() the receiver is visited, which pushes its
            // translation, and CreateGetValueOrDefault is applied to the expression Visit returns;
            // other Nullable methods give null.
            if ( methodName == nameof( Nullable<bool>.GetValueOrDefault ) && node.Object != null )
            {
                return Visit( node.Object ).CreateGetValueOrDefault();
            }
        }
        else if ( methodInfo.DeclaringType == typeof( string ) )
        {
            return _stringMemberProcessor.Execute( node );
        }

        return null;
    }

    /// <summary>
    /// Evaluates Static Method
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    private Expression EvaluateStaticMethod( MethodCallExpression node )
    {
        return null;
    }

    /// <summary>
    /// Evaluates Instance Method
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    private static Expression EvaluateInstanceMethod( MethodCallExpression node )
    {
        return null;
    }

    /// <summary>
    /// Determines the logical NOT of left expression.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="operand"></param>
    /// <returns></returns>
    private Expression Not( UnaryExpression node, DirectoryExpression operand )
    {
        var type = node.Type;
        // Only a bool negation is translated; AsCondition turns !x.Active into NOT(x.Active ==
        // true).
        if ( type == typeof( bool ) )
        {
            Push( DirectoryExpression.MakeLogicalNot( QueryContext, type, AsCondition( operand ) ) );
            return node;
        }

        throw Errors.NotSupported_UnaryOperator( node );
    }

    /// <summary>
    /// Determines the logical or bitwise AND of its left and right operands.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    private Expression And( BinaryExpression node, DirectoryExpression left, DirectoryExpression right )
    {
        var type = node.Type;

        // Both sides being constant was folded earlier, so at most one side is constant here: true
        // && y keeps y, and false && y keeps the false constant. Non-bool constants skip these
        // checks.
        if ( left is DirectoryConstantExpression conditionalLeft )
        {
            if ( true.Equals( conditionalLeft.Value ) )
            {
                Push( right );
                return node.Right;
            }

            if ( false.Equals( conditionalLeft.Value ) )
            {
                Push( left );
                return Expression.Constant( false );
            }
        }

        if ( right is DirectoryConstantExpression conditionalRight )
        {
            if ( true.Equals( conditionalRight.Value ) )
            {
                Push( left );
                return node.Left;
            }

            if ( false.Equals( conditionalRight.Value ) )
            {
                Push( right );
                return Expression.Constant( false );
            }
        }

        // A bool result becomes a filter AND; an integer result such as x.Flags & 2 becomes a
        // bitwise AND of the two operands.
        if ( type == typeof( bool ) )
        {
            Push( DirectoryExpression.MakeConditionalAnd( QueryContext, AsCondition( left ), AsCondition( right ) ) );
            return node;
        }

        if ( type.IsInteger() )
        {
            Push( DirectoryExpression.MakeBitwiseAnd( QueryContext, type, left, right ) );
            return node;
        }

        throw Errors.NotSupported_BinaryOperator( node );
    }

    /// <summary>
    /// Determines the logical or bitwise Or of its left and right operands.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    private Expression Or( BinaryExpression node, DirectoryExpression left, DirectoryExpression right )
    {
        var type = node.Type;

        // The mirror of And: true || y keeps the true constant, and false || y keeps y.
        if ( left is DirectoryConstantExpression conditionalLeft )
        {
            if ( true.Equals( conditionalLeft.Value ) )
            {
                Push( left );
                return Expression.Constant( true );
            }

            if ( false.Equals( conditionalLeft.Value ) )
            {
                Push( right );
                return node.Right;
            }
        }

        if ( right is DirectoryConstantExpression conditionalRight )
        {
            if ( true.Equals( conditionalRight.Value ) )
            {
                Push( right );
                return Expression.Constant( true );
            }

            if ( false.Equals( conditionalRight.Value ) )
            {
                Push( left );
                return node.Left;
            }
        }

        // A bool result becomes a filter OR; an integer result becomes a bitwise OR.
        if ( type == typeof( bool ) )
        {
            Push( DirectoryExpression.MakeConditionalOr( QueryContext, AsCondition( left ), AsCondition( right ) ) );
            return node;
        }

        if ( type.IsInteger() )
        {
            Push( DirectoryExpression.MakeBitwiseOr( QueryContext, type, left, right ) );
            return node;
        }

        throw Errors.NotSupported_BinaryOperator( node );
    }

    /// <summary>
    /// Determines the equality OF its left and right operands.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    private Expression Equal( BinaryExpression node, DirectoryExpression left, DirectoryExpression right )
    {
        var type = node.Type;
        // Only a bool-typed comparison is translated; after the swap in VisitBinary the member is
        // usually on the left and the constant on the right.
        if ( type == typeof( bool ) )
        {
            Push( DirectoryExpression.MakeEqual( QueryContext, left, right ) );
            return node;
        }

        throw Errors.NotSupported_BinaryOperator( node );
    }

    /// <summary>
    /// Determines the inequality OF its left and right operands.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    private Expression NotEqual( BinaryExpression node, DirectoryExpression left, DirectoryExpression right )
    {
        var type = node.Type;
        // Same rule as Equal: only a bool-typed result is translated, otherwise the operator is
        // rejected.
        if ( type == typeof( bool ) )
        {
            Push( DirectoryExpression.MakeNotEqual( QueryContext, left, right ) );
            return node;
        }

        throw Errors.NotSupported_BinaryOperator( node );
    }

    /// <summary>
    /// Determines the greater than OF its left and right operands.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    private Expression GreaterThan( BinaryExpression node, DirectoryExpression left, DirectoryExpression right )
    {
        var type = node.Type;
        // The operands arrive already mirrored by VisitBinary, so 4000 < x reaches here as x >
        // 4000.
        if ( type == typeof( bool ) )
        {
            Push( DirectoryExpression.MakeGreaterThan( QueryContext, left, right ) );
            return node;
        }

        throw Errors.NotSupported_BinaryOperator( node );
    }

    /// <summary>
    /// Determines the greater than or equal OF its left and right operands.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    private Expression GreaterThanOrEqual( BinaryExpression node, DirectoryExpression left, DirectoryExpression right )
    {
        var type = node.Type;
        // Only a bool-typed comparison is translated; any other result type is rejected.
        if ( type == typeof( bool ) )
        {
            Push( DirectoryExpression.MakeGreaterThanOrEqual( QueryContext, left, right ) );
            return node;
        }

        throw Errors.NotSupported_BinaryOperator( node );
    }

    /// <summary>
    /// Determines the less than OF its left and right operands.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    private Expression LessThan( BinaryExpression node, DirectoryExpression left, DirectoryExpression right )
    {
        var type = node.Type;
        // Mirrored input lands here too: 4000 > x arrives as x < 4000.
        if ( type == typeof( bool ) )
        {
            Push( DirectoryExpression.MakeLessThan( QueryContext, left, right ) );
            return node;
        }

        throw Errors.NotSupported_BinaryOperator( node );
    }

    /// <summary>
    /// Determines the less than or equal OF its left and right operands.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    private Expression LessThanOrEqual( BinaryExpression node, DirectoryExpression left, DirectoryExpression right )
    {
        var type = node.Type;
        // Only a bool-typed comparison is translated; any other result type is rejected.
        if ( type == typeof( bool ) )
        {
            Push( DirectoryExpression.MakeLessThanOrEqual( QueryContext, left, right ) );
            return node;
        }

        throw Errors.NotSupported_BinaryOperator( node );
    }
}
