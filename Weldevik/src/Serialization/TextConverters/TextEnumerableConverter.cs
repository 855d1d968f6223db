/*
 * Two converters read and write sequences as JSON and XML. One handles non-generic IEnumerable,
 * with items typed as object; the other handles IEnumerable<TItem>. Reading asks the format helper
 * for the concrete type, creates it through BaseSerializer.CreateInstance, and fills it only if it
 * is an IList (non-generic) or an ICollection<TItem> (generic); otherwise the new instance is
 * returned empty. Writing enumerates the value and hands its items to the helper's
 * WriteCollection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextEnumerableConverter<TCollection> : BaseTextConverter<TCollection>
        where TCollection : IEnumerable
    {
        internal override TCollection FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            // JsonSerializationHelper.GetType receives the JSON value together with TCollection,
            // and the instance created is of the type it returns.
            var result = (TCollection)BaseSerializer.CreateInstance(JsonSerializationHelper.GetType(info, jsonValue, typeof(TCollection)));
            if (result is IList collection)
            {
                // The as cast gives null when the JSON value is not an array, and that null is
                // what ReadCollection then receives.
                var items = JsonSerializationHelper.ReadCollection<object>(info, jsonValue as JsonArray);
                foreach (var item in items)
                {
                    collection.Add(item);
                }
            }

            return result;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, TCollection value)
        {
            // Cast<object>().ToList() enumerates the sequence once, boxing value-type items, and
            // the resulting list is what gets written.
            var array = value.Cast<object>().ToList();
            return JsonSerializationHelper.WriteCollection<object>(info, array);
        }

        internal override TCollection FromXml(XmlSerializationInfo info)
        {
            var result = (TCollection)BaseSerializer.CreateInstance(XmlSerializationHelper.GetType(info, info.Element, typeof(TCollection)));
            if (result is IList collection)
            {
                // Items are read from the element carried by info; they are added only when the
                // created instance is an IList.
                var items = XmlSerializationHelper.ReadCollection<object>(info);
                foreach (var item in items)
                {
                    collection.Add(item);
                }
            }

            return result;
        }

        internal override void ToXml(XmlSerializationInfo info, TCollection value)
        {
            var array = value.Cast<object>().ToList();
            XmlSerializationHelper.WriteCollection<object>(info, array);
        }
    }

    internal class TextEnumerableConverter<TCollection, TItem> : BaseTextConverter<TCollection>
        where TCollection : IEnumerable<TItem>
    {
        internal override TCollection FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            var result = (TCollection)BaseSerializer.CreateInstance(JsonSerializationHelper.GetType(info, jsonValue, typeof(TCollection)));
            // A type that implements IEnumerable<TItem> but not ICollection<TItem> is created and
            // then returned with no items.
            if (result is ICollection<TItem> collection)
            {
                var items = JsonSerializationHelper.ReadCollection<TItem>(info, jsonValue as JsonArray);
                collection.AddAll(items);
            }

            return result;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, TCollection value)
        {
            // No copy is made here; the helper receives the collection itself as an
            // IEnumerable<TItem>.
            return JsonSerializationHelper.WriteCollection<TItem>(info, value);
        }

        internal override TCollection FromXml(XmlSerializationInfo info)
        {
            var result = (TCollection)BaseSerializer.CreateInstance(XmlSerializationHelper.GetType(info, info.Element, typeof(TCollection)));
            if (result is ICollection<TItem> collection)
            {
                var items = XmlSerializationHelper.ReadCollection<TItem>(info);
                collection.AddAll(items);
            }

            return result;
        }

        internal override void ToXml(XmlSerializationInfo info, TCollection value)
        {
            XmlSerializationHelper.WriteCollection<TItem>(info, value);
        }
    }
}
