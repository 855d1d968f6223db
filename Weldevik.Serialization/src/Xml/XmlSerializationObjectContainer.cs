/*
 * Gives each object met during XML writing an id counting up from 1 and writes a repeated object
 * as a refid to its first id. Ids are written only when needed: until the first repeat, new
 * elements are just remembered in _elementsById. From then on, each new element gets its id at
 * once. Add(int, object) registers an instance under a given id, and GetInstance returns it, or
 * null for an unknown id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Weldevik.Collections;

namespace Weldevik.Serialization.Xml;

/// <summary>
/// Makes sure that object references are serialized correctly although circular references exist.
/// </summary>
internal class XmlSerializationObjectContainer
{
	private readonly BiMap<int, object>			_map = new BiMap<int, object>(null, new ReferenceEqualityComparer<object>());
	private readonly Dictionary<int, XElement>	_elementsById = new Dictionary<int, XElement>();
	private int									_currentObjectId = 0;
	private bool								_anyCircularReferenceFound = false;

	public bool Add(XElement element, object instance)
	{
		if (TryGetValue(instance, out var id))
		{
			// Runs once: ids of all elements written before the first repeat are set now, since
			// until then none needed one.
			if (!_anyCircularReferenceFound)
			{
				UpdateObjectIds();
				_anyCircularReferenceFound = true;
			}

			// We need to close a circular reference.
			// Example for the created XML:
			//
			// <object id="1">
			//     <property name="Parent">
			//         <object refid="0"/>
			//     </property>
			// </object>
			//
			XmlSerializationHelper.SetRefId(element, id);

			return false;
		}
		else
		{
			_currentObjectId++;
			_map.Add(_currentObjectId, instance);

			if (_anyCircularReferenceFound)
			{
				XmlSerializationHelper.SetId(element, _currentObjectId);
			}
			else
			{
				_elementsById.Add(_currentObjectId, element);
			}

			return true;
		}
	}

	public void Add(int id, object instance)
	{
		_map.Add(id, instance);
	}

	public object? GetInstance(int id)
	{
		if (!_map.TryGetValue(id, out var instance))
		{
			return null;
		}

		return instance;
	}

	#region Private Methods

	private void UpdateObjectIds()
	{
		foreach (int id in _elementsById.Keys.ToList())
		{
			XmlSerializationHelper.SetId(_elementsById[id], id);
		}

		_elementsById.Clear();
	}

	private bool TryGetValue(object instance, out int id)
	{
		return _map.TryGetKey(instance, out id);
	}

	#endregion
}
