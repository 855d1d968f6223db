/*
 * Checks that expression trees come back from Serializer's binary, XML and JSON forms and still
 * run the same way. Three theories each build a lambda over two int parameters. AssertSameResults
 * round-trips that lambda through RoundTrip, compiles the original and the copy, and compares
 * their results as strings for several input pairs. A node that loses its type, operand or jump
 * target therefore shows up as a different value. The last theory instead round-trips a Holder
 * whose members are declared as Expression, then runs the copies.
 */
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.Serialization;
using E = System.Linq.Expressions.Expression;

namespace Weldevik.Tests.Expressions;

public class ExpressionSerializationTests
{
    /// <summary>
    /// Target of the member-init tree. ToString joins every member with '|', so one string
    /// comparison covers all bindings.
    /// </summary>
    public class Box
    {
        public string? Name;
        /// <summary>
        /// The property is getter-only, so the tree fills it with a list binding. That binding
        /// calls Add on the list the initializer made instead of assigning a new list.
        /// </summary>
        public List<string> Tags { get; } = new();
        public List<int>? Numbers { get; set; }
        public int[]? Data;
        /// <summary>
        /// Only its length reaches ToString, because an array made from bounds holds nothing but
        /// zeros.
        /// </summary>
        public int[]? Empty;
        public Tuple<string, int>? Pair;

        public override string ToString() =>
            $"{Name}|{string.Join(",", Tags)}|{string.Join(",", Numbers!)}|{string.Join(",", Data!)}|{Empty!.Length}|{Pair}";
    }

    /// <summary>
    /// Both members are declared as the base Expression type, so the serializer must record which
    /// node type each value really is.
    /// </summary>
    public class Holder
    {
        public Expression? Body;
        public List<Expression> Items = new();
    }

    private static readonly MethodInfo Concat = typeof(string).GetMethod("Concat", [typeof(string), typeof(string)])!;
    private static readonly MethodInfo IntToString = typeof(int).GetMethod("ToString", Type.EmptyTypes)!;

    /// <summary>
    /// Any format other than "binary" or "xml" goes through JSON.
    /// </summary>
    private static T RoundTrip<T>(string format, T expression) => format switch
    {
        "binary" => Serializer.DeserializeFromByteArray<T>(Serializer.SerializeToByteArray(expression)),
        "xml" => Serializer.DeserializeFromXml<T>(Serializer.SerializeToXml(expression)),
        _ => Serializer.DeserializeFromJson<T>(Serializer.SerializeToJson(expression)),
    };

    /// <summary>
    /// Results are compared by ToString with ?., so null results match null and Box results compare
    /// member by member. An exception from either delegate fails the test.
    /// </summary>
    private static void AssertSameResults<TResult>(Expression<Func<int, int, TResult>> original, string format, params (int, int)[] inputs)
    {
        var copy = RoundTrip(format, original).Compile();
        var expected = original.Compile();
        foreach (var (a, b) in inputs)
            Assert.Equal(expected(a, b)?.ToString(), copy(a, b)?.ToString());
    }

    // Block variables, a loop left by break and continue, IfThen / IfThenElse, a return label, unary and binary operators.
    [Theory, InlineData("binary"), InlineData("xml"), InlineData("json")]
    public void LoopWithJumps_RoundTrips(string format)
    {
        var (x, y) = (E.Parameter(typeof(int), "x"), E.Parameter(typeof(int), "y"));
        var (sum, i) = (E.Variable(typeof(int), "sum"), E.Variable(typeof(int), "i"));
        // ret carries an int, so Return can hand a value to the label. Otherwise the label's
        // default expression gives the block's result.
        var (brk, cont, ret) = (E.Label("brk"), E.Label("cont"), E.Label(typeof(int), "ret"));
        // For (5, 2): i rises from 1 to 5 and continue skips 3, so sum = 1 - 2 - 4 - 8 - 10 = -23.
        // No Return fires, so the label yields -23 - (int)2.7 = -25. For (0, 1): the loop breaks
        // at once and x & 1 is 0, so Return gives (1 << 2) ^ ~0 = -5.
        var body = E.Block(new[] { sum, i },
            E.Assign(sum, E.Constant(1)),
            E.Loop(E.Block(
                E.IfThen(E.GreaterThanOrEqual(i, x), E.Break(brk)),
                E.PreIncrementAssign(i),
                E.IfThenElse(E.Equal(E.Modulo(i, E.Constant(3)), E.Constant(0)),
                    E.Continue(cont),
                    E.AddAssign(sum, E.Multiply(i, E.Negate(y))))),
                brk, cont),
            E.IfThen(E.OrElse(E.LessThan(sum, E.Constant(-50)), E.Not(E.NotEqual(E.And(x, E.Constant(1)), E.Constant(0)))),
                E.Return(ret, E.ExclusiveOr(E.LeftShift(sum, E.Constant(2)), E.OnesComplement(x)))),
            E.Label(ret, E.Subtract(sum, E.Convert(E.Constant(2.7), typeof(int)))));

        AssertSameResults(E.Lambda<Func<int, int, int>>(body, x, y), format, (0, 1), (5, 2), (7, 3), (9, 4));
    }

    // A void try/catch/finally around a rethrow, a void switch, type tests, a conditional with a value, default values.
    [Theory, InlineData("binary"), InlineData("xml"), InlineData("json")]
    public void TrySwitchAndTypeTests_RoundTrip(string format)
    {
        var (x, y) = (E.Parameter(typeof(int), "x"), E.Parameter(typeof(int), "y"));
        var (r, ex) = (E.Variable(typeof(string), "r"), E.Parameter(typeof(DivideByZeroException), "ex"));
        // One boxed node is reused in three places. Each use reads x after the catch may have
        // changed it.
        var boxed = E.Convert(x, typeof(object));
        // For (2, 0): the division throws and is rethrown, the outer catch sets r to the message
        // and x to 3, and finally appends "f". 3 % 3 then matches no case, giving the message plus
        // "f3". For (-1, 7): r becomes "14f", and -1 % 3 is -1 in C#, so the second case applies.
        var body = E.Block(new[] { r },
            E.Assign(r, E.Default(typeof(string))),
            E.MakeTry(typeof(void),
                E.TryCatch(E.Assign(r, E.Call(E.Divide(E.Constant(100), y), IntToString)),
                    E.Catch(typeof(DivideByZeroException), E.Rethrow(typeof(string)))),
                E.Assign(r, E.Call(Concat, r, E.Constant("f"))),
                null,
                [E.Catch(ex, E.Block(E.Assign(r, E.Property(ex, "Message")), E.AddAssign(x, E.Constant(1))))]),
            E.Switch(typeof(void), E.Modulo(x, E.Constant(3)), E.Empty(), null,
                E.SwitchCase(E.Assign(r, E.Constant("one")), E.Constant(1)),
                E.SwitchCase(E.Assign(r, E.Constant("two or minus one")), E.Constant(2), E.Constant(-1))),
            E.Condition(E.AndAlso(E.TypeIs(boxed, typeof(int)), E.Not(E.TypeEqual(boxed, typeof(long)))),
                E.Call(Concat, r, E.Call(E.Convert(E.TypeAs(boxed, typeof(int?)), typeof(int)), IntToString)),
                E.Default(typeof(string))));

        AssertSameResults(E.Lambda<Func<int, int, string>>(body, x, y), format, (1, 0), (2, 0), (2, 5), (4, 1), (-1, 7));
    }

    // Member access, instance, static and generic method calls, new with arguments, member-init with
    // list binding, list-init, new arrays (init and bounds), constants.
    [Theory, InlineData("binary"), InlineData("xml"), InlineData("json")]
    public void ObjectCreation_RoundTrips(string format)
    {
        var (x, y) = (E.Parameter(typeof(int), "x"), E.Parameter(typeof(int), "y"));
        var s = E.Call(x, IntToString);
        var add = typeof(List<string>).GetMethod("Add")!;
        // Takes the one-parameter Enumerable.Count and closes it over char, so it counts a
        // string's characters.
        var count = typeof(Enumerable).GetMethods().First(m => m.Name == "Count" && m.GetParameters().Length == 1).MakeGenericMethod(typeof(char));
        // For (12, 3), ToString gives "12AB|12,t|3,2|12,3|2|(12, 2)". Numbers holds y and
        // s.Length, and Data holds Max(x, y) and the length of new int[y].
        var body = E.MemberInit(E.New(typeof(Box)),
            E.Bind(typeof(Box).GetField("Name")!, E.Call(E.Call(Concat, s, E.Constant("ab")), typeof(string).GetMethod("ToUpperInvariant")!)),
            E.ListBind(typeof(Box).GetProperty("Tags")!, E.ElementInit(add, s), E.ElementInit(add, E.Constant("t"))),
            E.Bind(typeof(Box).GetProperty("Numbers")!, E.ListInit(E.New(typeof(List<int>)), y, E.Property(s, "Length"))),
            E.Bind(typeof(Box).GetField("Data")!, E.NewArrayInit(typeof(int),
                E.Call(typeof(Math).GetMethod("Max", [typeof(int), typeof(int)])!, x, y), E.ArrayLength(E.NewArrayBounds(typeof(int), y)))),
            E.Bind(typeof(Box).GetField("Empty")!, E.NewArrayBounds(typeof(int), E.Constant(2))),
            E.Bind(typeof(Box).GetField("Pair")!, E.New(typeof(Tuple<string, int>).GetConstructors()[0], s, E.Call(count, s))));

        AssertSameResults(E.Lambda<Func<int, int, Box>>(body, x, y), format, (12, 3), (-5, 0));
    }

    // Expressions held by a member and a list declared with a base type: the container's type
    // marker must not clash with the data form's.
    [Theory, InlineData("binary"), InlineData("xml"), InlineData("json")]
    public void ExpressionMembers_RoundTrip(string format)
    {
        var p = E.Parameter(typeof(int), "p");
        var square = E.Lambda<Func<int, int>>(E.Multiply(p, p), p);
        // The collection initializer adds to the list from the field initializer. The same lambda
        // instance sits in both Body and Items.
        var copy = RoundTrip(format, new Holder { Body = square, Items = { E.Constant("c"), square } });

        // The compiled copy must still bind its parameter: 7 * 7 = 49.
        Assert.Equal(49, ((Expression<Func<int, int>>)copy.Body!).Compile()(7));
        Assert.Equal("c", ((ConstantExpression)copy.Items[0]).Value);
        Assert.Equal(9, ((Expression<Func<int, int>>)copy.Items[1]).Compile()(3));
    }
}
