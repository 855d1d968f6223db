/*
 * Tracks object identity during XML serialization. Each newly seen instance gets a sequential id,
 * starting at 1, and instances are compared by reference. While no instance has repeated, elements
 * are only remembered and carry no id. The first repeat of any instance, cyclic or not, writes ids
 * onto all remembered elements. After that, each new element gets its id at once, so output
 * without shared references carries no ids. On reading, Add(int, object) registers ids, and
 * GetInstance returns null for unknown ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Weldevik.Collections;

namespace Weldevik.Serialization.Xml
{
    internal class XmlSerializationObjectContainer
    {
        private readonly BiMap<int, object> _map = new BiMap<int, object>(
            keyComparer: null,
            valueComparer: new ReferenceEqualityComparer<object>());

        private readonly Dictionary<int, XElement> _elementsById = new Dictionary<int, XElement>();

        private int _currentObjectId;

        private bool _anyCircularReferenceFound;

        public bool Add(XElement element, object instance)
        {
            int id;

            // A repeated instance gets a reference to the earlier id instead of a new one.
            // Returning false tells the caller it was already registered.
            if (TryGetValue(instance, out id))
            {
                if (!_anyCircularReferenceFound)
                {
                    UpdateObjectIds();

                    _anyCircularReferenceFound = true;
                }

                XmlSerializationHelper.SetRefId(element, id);

                return false;
            }

            _currentObjectId++;

            _map.Add(_currentObjectId, instance);

            if (_anyCircularReferenceFound)
            {
                XmlSerializationHelper.SetId(element, _currentObjectId);
            }
            else
            {
                // Kept so that its id can be written later, if a repeat ever occurs.
                _elementsById.Add(_currentObjectId, element);
            }

            return true;
        }

        public void Add(int id, object instance)
        {
            _map.Add(id, instance);
        }

        public object GetInstance(int id)
        {
            object instance;

            if (!_map.TryGetValue(id, out instance))
            {
                return null;
            }

            return instance;
        }

        private void UpdateObjectIds()
        {
            foreach (int id in _elementsById.Keys.ToList())
            {
                XmlSerializationHelper.SetId(_elementsById[id], id);
            }

            // Later elements receive their ids directly, so the pending list is no longer needed.
            _elementsById.Clear();
        }

        private bool TryGetValue(object instance, out int id)
        {
            return _map.TryGetKey(instance, out id);
        }
    }
}
