/*
 * Base of every serializable expression part, giving each one a serialized Id. GetSystemInstance
 * builds the system object through the subclass's CreateInstance once per container and records it
 * under that Id. Data objects that share an Id are therefore rebuilt as one object.
 */
using System.Runtime.Serialization;
using Weldevik.Runtime;

namespace Weldevik.Serialization.Expressions;

[DataContract]
internal abstract class DataExpressionObject
{
    [DataMember(Name = "Id")]
    private long _id = RuntimeServices.GetNextInt64();

    protected abstract object CreateInstance(DataExpressionContainer container);

    public override string? ToString()
    {
        // Rebuilds the whole subtree in a fresh container on every call, only to print it.
        return GetSystemInstance(new DataExpressionContainer()).ToString() ?? base.ToString();
    }

    internal object GetSystemInstance(DataExpressionContainer container)
    {
        var instance = container.GetInstance(_id);

        // Check to see if we have already created this object.
        if (instance != null)
        {
            // Yes we have, return it.
            return instance;
        }

        instance = CreateInstance(container);

        container.Add(_id, instance);

        return instance;
    }

    internal T GetSystemInstance<T>(DataExpressionContainer container)
    {
        return (T)GetSystemInstance(container);
    }
}
