/*
 * Serializable form of one collection-initializer entry, holding the Add method and the converted
 * argument data. It rebuilds a System.Linq.Expressions ElementInit by building each argument
 * through the shared container.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

[DataContract]
internal sealed class DataElementInit : DataExpressionObject
{
    [DataMember(Name = "AddMethod")]
    private MethodInfo _addMethod;

    [DataMember(Name = "Arguments")]
    private DataExpression[] _arguments;

    public DataElementInit(MethodInfo addMethod, IEnumerable<DataExpression> arguments)
    {
        _addMethod = addMethod;
        // ToArray also enumerates the lazy Select the visitor passes in, so the argument nodes are
        // converted right here, inside this constructor.
        _arguments = arguments.ToArray();
    }
    
    internal DataElementInit()
    {
        
    }

    public MethodInfo AddMethod => _addMethod;

    public DataExpression[] Arguments => _arguments;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        var arguments = _arguments?.Select(x => x.GetSystemExpression(container)).ToArray();
        return Expression.ElementInit(_addMethod, arguments);
    }
}
