/*
 * Serializable indexer or array-element access, made of an optional instance, the index arguments
 * and the indexer property when one exists. It is rebuilt with Expression.MakeIndex after the
 * instance and each argument are built through the shared container.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

[DataContract]
internal sealed class DataIndexExpression : DataExpression
{
    [DataMember(Name = "Instance")]
    private DataExpression _instance;

    [DataMember(Name = "Arguments")]
    private DataExpression[] _arguments;
    
    /// <summary>
    /// Stored as a MemberInfo and left null for array access; the Indexer property reads it back as
    /// a PropertyInfo.
    /// </summary>
    [DataMember(Name = "Indexer")]
    private MemberInfo _indexer;

    public DataIndexExpression(IndexExpression indexExpression, DataExpression instance, IEnumerable<DataExpression> arguments) : base(indexExpression)
    {
        _instance = instance;
        _arguments = arguments.ToArray();
        
        if (indexExpression.Indexer != null)
        {
            _indexer = indexExpression.Indexer;
        }
    }
    
    internal DataIndexExpression()
    {
        
    }

    public DataExpression Instance => _instance;

    public DataExpression[] Arguments => _arguments;

    public PropertyInfo? Indexer => _indexer as PropertyInfo;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        var instance = _instance?.GetSystemExpression(container);
        var arguments = _arguments?.Select(x => x.GetSystemExpression(container)).ToArray();
        // A null indexer makes MakeIndex build an array access, so arr[i] comes back as an array
        // index, while an indexed property keeps its PropertyInfo.
        var indexer = Indexer;
        
        return Expression.MakeIndex(instance, indexer, arguments);
    }
}
