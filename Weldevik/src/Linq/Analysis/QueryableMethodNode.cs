/*
 * Models a LINQ queryable method call as a node whose first argument is the query source, followed
 * by the call's remaining arguments. The constructor hands the base a null instance and the
 * combined argument sequence, and keeps the source separately for the QuerySource property. Format
 * renders the call as its method name, its generic type arguments when requested, and its argument
 * list without the source.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Weldevik.Diagnostics;

namespace Weldevik.Linq.Analysis;

internal abstract class QueryableMethodNode : MethodCallNode {

    private readonly ExpressionNode _querySource;

    protected QueryableMethodNode(
        MethodCallExpression methodCallExpression,
        ExpressionNode querySource,
        IEnumerable<ExpressionNode> arguments)
        : base(methodCallExpression, null, MakeArguments(querySource, arguments)) {
        Checks.CheckArgNotNull(methodCallExpression, nameof(methodCallExpression));
        Checks.CheckArgNotNull(querySource, nameof(querySource));

        _querySource = querySource;
    }

    public ExpressionNode QuerySource => _querySource;

    protected override void Format(ExpressionFormatInfo info) {
        MethodInfo method = Method;
        // Skip the first argument, which is the query source put there by MakeArguments, so a call
        // with arguments (source, predicate) prints as "Where(predicate)".
        IEnumerable<ExpressionNode> arguments = Arguments.Skip(1);

        info.Text(method.Name);
        if (info.PrintGenericMethodArguments && method.IsGenericMethod) {
            Type[] genericArguments = method.GetGenericArguments();
            info.Text("<");
            info.List(genericArguments, ",");
            info.Text(">");
        }
        info.Text("(");
        info.List(arguments, ", ");
        info.Text(")");
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static IEnumerable<ExpressionNode> MakeList(params ExpressionNode[] nodes) {
        foreach (ExpressionNode node in nodes) {
            if (node != null) {
                yield return node;
            }
        }
    }

    /// <summary>
    /// Yields the query source first in every case; a null arguments sequence yields the source
    /// alone.
    /// </summary>
    private static IEnumerable<ExpressionNode> MakeArguments(ExpressionNode querySource, IEnumerable<ExpressionNode> arguments) {
        yield return querySource;

        if (arguments != null) {
            foreach (ExpressionNode argument in arguments) {
                yield return argument;
            }
        }
    }
}
