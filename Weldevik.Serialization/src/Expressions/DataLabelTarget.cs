/*
 * Serializable label target holding its value type and optional name. One instance is shared by a
 * label and its jumps, so it is rebuilt once per container.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

[DataContract]
internal sealed class DataLabelTarget : DataExpressionObject
{
    [DataMember(Name = "Type")]
    private Type _type;

    [DataMember(Name = "Name")]
    private string _name;

    public DataLabelTarget(LabelTarget labelTarget)
    {
        _type = labelTarget.Type;
        _name = labelTarget.Name;
    }

    internal DataLabelTarget()
    {
        
    }

    public Type ValueType => _type;

    public string Name => _name;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        // A null type rebuilds a void target through the name-only overload.
        return _type != null
            ? Expression.Label(_type, _name)
            : Expression.Label(_name);
    }
}
