/*
 * Maps object instances, compared by reference, to sequential ids and back, and reports whether an
 * instance was already registered.
 */
using Weldevik.Collections;
using System.Collections.Generic;

namespace Weldevik.Serialization.Binary;

internal class ObjectContainer
{
  public void AddInstance(object instance, out ulong id, out ulong refId)
  {
    if (_map.TryGetKey(instance, out refId))
    {
      id = 0UL;
    }
    else
    {
      // Incremented before use, so the first id is 1 and 0 stays free to signal an instance that
      // was already known.
      ++_currentObjectId;
      _map.Add(_currentObjectId, instance);
      id = _currentObjectId;
    }
  }

  public void Add(object instance, ulong id) => _map.Add(id, instance);

  public object GetInstance(ulong id) => _map.TryGetValue(id, out object instance) ? instance : null;
  private readonly BiMap<ulong, object> _map = new(null!, new ReferenceEqualityComparer<object>());
  private ulong _currentObjectId;
}
