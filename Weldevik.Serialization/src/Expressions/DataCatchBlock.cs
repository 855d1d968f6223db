/*
 * Holds one catch handler of a try node in serializable form. Unlike the node classes, it derives
 * from DataExpressionObject, since CreateInstance yields a CatchBlock rather than an Expression.
 * The variable and filter are optional and the body is not; each part that is present is converted
 * back through the container before Expression.MakeCatchBlock joins them.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

/// <summary>
/// Serializable catch handler of a try node: the exception type caught, the optional variable
/// holding it, the body and an optional filter.
/// </summary>
[DataContract]
internal sealed class DataCatchBlock : DataExpressionObject
{
    [DataMember(Name = "Test")]
    private Type _test;

    [DataMember(Name = "Variable")]
    private DataParameterExpression _variable;

    [DataMember(Name = "Body")]
    private DataExpression _body;

    [DataMember(Name = "Filter")]
    private DataExpression _filter;

    public DataCatchBlock(Type test, DataParameterExpression? variable, DataExpression body, DataExpression? filter)
    {
        _test = test;
        _variable = variable;
        _body = body;
        _filter = filter;
    }

    internal DataCatchBlock()
    {
    }

    public Type Test => _test;

    public DataParameterExpression Variable => _variable;

    public DataExpression Body => _body;

    public DataExpression Filter => _filter;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        var variable = _variable?.GetSystemExpression<ParameterExpression>(container);
        var body = _body.GetSystemExpression(container);
        var filter = _filter?.GetSystemExpression(container);

        // MakeCatchBlock checks that a filter, when given, is of type bool.
        return Expression.MakeCatchBlock(_test, variable, body, filter);
    }
}
