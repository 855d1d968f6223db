/*
 * Debugger display that copies a collection into an array, hiding the root so items show directly.
 */
using System.Diagnostics;

namespace Weldevik.Collections;

internal class CollectionDebugView<T>
{
    private readonly ICollection<T> _collection;

    public CollectionDebugView(ICollection<T> collection)
    {
        _collection = collection;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    public T[] Items => _collection.ToArray();
}
