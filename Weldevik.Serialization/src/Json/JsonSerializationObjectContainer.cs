/*
 * Tracks object instances by reference during one run, so that repeated instances are written as
 * $refid links and can be looked up by id. $id properties are written lazily: until some instance
 * repeats, new JSON objects are only remembered. The first repeat stamps every remembered object
 * with its id and switches to writing $id at once. Ids count up from 1 in the order of first Add.
 */
using Weldevik.Collections;

namespace Weldevik.Serialization.Json;

internal class JsonSerializationObjectContainer
{
  /// <summary>
  /// Reference equality keeps two equal but distinct instances as separate objects.
  /// </summary>
  private readonly BiMap<int, object> _map = new(null, new ReferenceEqualityComparer<object>());

  private readonly Dictionary<int, JsonObject> _jsonObjectsById = new();

  private int _currentObjectId = 0;

  private bool _requiresObjectAndReferenceIds;

  /// <summary>
  /// Returns true when the instance is new and gets a fresh id, and false when it was seen before
  /// and jsonObject receives a $refid. For example, adding A, B, then A again gives A id 1 and B id
  /// 2; the third call stamps $id 1 and $id 2 onto the first two objects and writes $refid 1 on the
  /// third.
  /// </summary>
  public bool Add(JsonObject jsonObject, object instance)
  {
    bool hasReference = TryGetValue(instance, out int id);
    if (hasReference)
    {
      if (!_requiresObjectAndReferenceIds)
      {
        UpdateObjectIds();
        _requiresObjectAndReferenceIds = true;
      }

      // Serialize reference id:
      JsonSerializationHelper.SetRefId(jsonObject, id);
    }
    else
    {
      _currentObjectId++;
      _map.Add(_currentObjectId, instance);

      // Serialize object id:
      if (_requiresObjectAndReferenceIds)
      {
        JsonSerializationHelper.SetId(jsonObject, _currentObjectId);
        return true;
      }
      else
      {
        _jsonObjectsById.Add(_currentObjectId, jsonObject);
        return true;
      }
    }

    return false;
  }

  public void Add(int id, object instance)
  {
    _map.Add(id, instance);
  }

  public object? GetInstance(int id)
  {
    return _map.TryGetValue(id, out object? instance)
      ? instance
      : null;
  }

  // Called when we find a reference id and previous JObjects that needed an id need one.
  private void UpdateObjectIds()
  {
    // ToList copies the keys first. The dictionary is cleared afterwards because those objects now
    // carry their ids.
    foreach (var id in _jsonObjectsById.Keys.ToList())
    {
      JsonSerializationHelper.SetId(_jsonObjectsById[id], id);
    }

    _jsonObjectsById.Clear();
  }

  private bool TryGetValue(object instance, out int id)
  {
    return _map.TryGetKey(instance, out id);
  }
}
