/*
 * Converts sequences to and from JSON arrays and XML item lists, in a non-generic variant with
 * object items and a generic variant with TItem items. Reading resolves a concrete type from the
 * data, with TCollection as the fallback, creates it through InternalSerializer.CreateInstance and
 * then fills it. Writing hands the items to the JSON or XML helper. A null collection writes an
 * empty JSON array but nothing at all in XML.
 */
using Weldevik.Serialization.TextConverters;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;
using Weldevik.Serialization.Internal;
using System.Collections;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="IEnumerable"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    /// <typeparam name="TCollection">The collection concrete type.</typeparam>
    internal class TextEnumerableConverter<TCollection> : BaseTextConverter<TCollection>
        where TCollection :
            IEnumerable
    {
        internal override TCollection? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            // Returns null when no type can be resolved, and the method then returns default.
            var type = JsonSerializationHelper.GetType(info, jsonValue, typeof(TCollection));

            if (type is null)
                return default;

            var collection = (TCollection) InternalSerializer.CreateInstance(type);

            // Only instances that implement IList get items. Any other IEnumerable comes back as
            // the empty instance, and the data's items are dropped.
            var list = collection as IList;

            if (list is not null)
                foreach (var item in JsonSerializationHelper.ReadCollection<object>(info, jsonValue as JsonArray))
                    list.Add(item);

            return collection;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, TCollection value)
        {
            // Null and empty collections both serialize to [], so after a round trip a null value
            // comes back as an empty instance.
            if (value is null)
                return new JsonArray();

            // Cast<object> boxes value-type items, and ToList copies the sequence once before it
            // is written.
            var items = value.Cast<object>().ToList();

            return JsonSerializationHelper.WriteCollection(info, items);
        }

        internal override TCollection? FromXml(XmlSerializationInfo info)
        {
            var type = XmlSerializationHelper.GetType(info, info.Element, typeof(TCollection));

            if (type is null)
                return default;

            var collection = (TCollection) InternalSerializer.CreateInstance(type);

            var list = collection as IList;

            if (list is not null)
                foreach (var item in XmlSerializationHelper.ReadCollection<object>(info))
                    list.Add(item);

            return collection;
        }

        internal override void ToXml(XmlSerializationInfo info, TCollection value)
        {
            // Returns with the element left empty, so XML keeps no items for a null collection.
            if (value is null)
                return;

            var items = value.Cast<object>().ToList();
            XmlSerializationHelper.WriteCollection(info, items);
        }
    }

    /// <summary>
    /// Text converter for converting <see cref="IEnumerable{T}"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    /// <typeparam name="TCollection">The collection concrete type.</typeparam>
    /// <typeparam name="TItem">The collection item type.</typeparam>
    internal class TextEnumerableConverter<TCollection, TItem> : BaseTextConverter<TCollection>
        where TCollection :
            IEnumerable<TItem>
    {
        /// <summary>
        /// Uses the same type resolution as the non-generic variant. The difference is how the
        /// items reach the instance.
        /// </summary>
        internal override TCollection? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            var type = JsonSerializationHelper.GetType(info, jsonValue, typeof(TCollection));

            if (type is null)
                return default;

            var collection = (TCollection) InternalSerializer.CreateInstance(type);

            // Items are added when the instance implements ICollection<TItem>; other sequences
            // (Queue<T>, Stack<T>) are built from the items.
            var items = JsonSerializationHelper.ReadCollection<TItem>(info, jsonValue as JsonArray);
            if (collection is ICollection<TItem> baseCollection)
            {
                // AddAll appends the items in the order they were read.
                baseCollection.AddAll(items);
            }
            else
            {
                // The first instance is discarded here. CreateCollection builds the result from
                // the resolved type and the items that were read.
                collection = SerializationHelper.CreateCollection<TCollection, TItem>(type, items);
            }

            return collection;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, TCollection value)
        {
            // As in the non-generic variant, null is written as an empty array rather than a JSON
            // null.
            if (value is null)
                return new JsonArray();

            return JsonSerializationHelper.WriteCollection(info, value);
        }

        internal override TCollection? FromXml(XmlSerializationInfo info)
        {
            var type = XmlSerializationHelper.GetType(info, info.Element, typeof(TCollection));

            if (type is null)
                return default;

            var collection = (TCollection) InternalSerializer.CreateInstance(type);

            // The items are read before the instance type is checked, so the same list feeds
            // either AddAll or CreateCollection.
            var items = XmlSerializationHelper.ReadCollection<TItem>(info);
            if (collection is ICollection<TItem> baseCollection)
            {
                baseCollection.AddAll(items);
            }
            else
            {
                collection = SerializationHelper.CreateCollection<TCollection, TItem>(type, items);
            }

            return collection;
        }

        internal override void ToXml(XmlSerializationInfo info, TCollection value)
        {
            if (value is null)
                return;

            // The sequence is passed without copying, so it is enumerated by the helper itself.
            XmlSerializationHelper.WriteCollection(info, value);
        }
    }
}
