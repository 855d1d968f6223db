/*
 * Pairs the node classes of System.Linq.Expressions with ExpressionTypeId values in both
 * directions, in the same way ExceptionTypeMap does for exceptions. The table is built lazily,
 * once, into a single shared BiMap on the first lookup. TryGetId turns a Type into an id and
 * TryGetType turns an id back into a Type, each returning false when the table has no entry.
 */
namespace Weldevik.Serialization.Binary.Types;

using System;
using System.Collections.Generic;
using Weldevik.Collections;

internal static class ExpressionTypeMap
{
    /// <summary>
    /// The factory runs only on the first access of Value; later calls reuse the same map.
    /// </summary>
    private static readonly Lazy<BiMap<Type, ExpressionTypeId>> _map = new(() =>
        {
            var map = new BiMap<Type, ExpressionTypeId>();
            foreach (var pair in GetMappings())
            {
                map.Add(pair.Item1, pair.Item2);
            }
            return map;
        });

    /// <summary>
    /// Only the classes listed in GetMappings have ids; any other Type gives false.
    /// </summary>
    public static bool TryGetId(Type type, out ExpressionTypeId typeId)
    {
        return _map.Value.TryGetValue(type, out typeId);
    }

    /// <summary>
    /// Turns an id read back from the stream into its node class, or gives false for an id with no
    /// pair below.
    /// </summary>
    public static bool TryGetType(ExpressionTypeId typeId, out Type type)
    {
        return _map.Value.TryGetKey(typeId, out type);
    }

    /// <summary>
    /// Here each id member carries the bare class name, since all the types share one namespace.
    /// Adding a node class needs a matching ExpressionTypeId member and one line here.
    /// </summary>
    private static IEnumerable<Tuple<Type, ExpressionTypeId>> GetMappings()
    {
        // Expression is the abstract base of every other class in the list.
        yield return Tuple.Create(typeof(System.Linq.Expressions.Expression), ExpressionTypeId.Expression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.BinaryExpression), ExpressionTypeId.BinaryExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.BlockExpression), ExpressionTypeId.BlockExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.ConditionalExpression), ExpressionTypeId.ConditionalExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.ConstantExpression), ExpressionTypeId.ConstantExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.DebugInfoExpression), ExpressionTypeId.DebugInfoExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.DefaultExpression), ExpressionTypeId.DefaultExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.DynamicExpression), ExpressionTypeId.DynamicExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.GotoExpression), ExpressionTypeId.GotoExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.IndexExpression), ExpressionTypeId.IndexExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.InvocationExpression), ExpressionTypeId.InvocationExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.LabelExpression), ExpressionTypeId.LabelExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.ListInitExpression), ExpressionTypeId.ListInitExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.LoopExpression), ExpressionTypeId.LoopExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.MemberExpression), ExpressionTypeId.MemberExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.MemberInitExpression), ExpressionTypeId.MemberInitExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.MethodCallExpression), ExpressionTypeId.MethodCallExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.NewArrayExpression), ExpressionTypeId.NewArrayExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.NewExpression), ExpressionTypeId.NewExpression);
        // ParameterExpression also stands for the variables declared in a BlockExpression.
        yield return Tuple.Create(typeof(System.Linq.Expressions.ParameterExpression), ExpressionTypeId.ParameterExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.RuntimeVariablesExpression), ExpressionTypeId.RuntimeVariablesExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.SwitchExpression), ExpressionTypeId.SwitchExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.TryExpression), ExpressionTypeId.TryExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.TypeBinaryExpression), ExpressionTypeId.TypeBinaryExpression);
        yield return Tuple.Create(typeof(System.Linq.Expressions.UnaryExpression), ExpressionTypeId.UnaryExpression);
    }
}
