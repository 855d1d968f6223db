/*
 * Per-build map from a data object's Id to the system object already built for it. A missing Id
 * gives null, null values are not stored, and Dictionary.Add throws on a repeated Id.
 */
namespace Weldevik.Serialization.Expressions;

internal class DataExpressionContainer
{
    private readonly Dictionary<long, object> _container = new();

    public object? GetInstance(long id)
    {
        if (!_container.TryGetValue(id, out var value))
        {
            return default;
        }

        return value;
    }

    public void Add(long id, object? value)
    {
        if (value == null)
        {
            return;
        }
        
        _container.Add(id, value);
    }
}
