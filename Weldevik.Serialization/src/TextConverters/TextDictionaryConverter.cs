/*
 * Converts dictionaries to and from JSON and XML as lists of key/value pairs, in two variants: one
 * for the non-generic IDictionary with object keys and values, and one for
 * IDictionary<TKey,TValue>. Reading creates an instance through InternalSerializer.CreateInstance
 * and fills it with the pairs that the JSON or XML helper reads. Writing hands the entries to the
 * helper's WriteKeyValuePairs. The XML readers first resolve a concrete type from the element,
 * while the JSON readers always create TDictionary itself. The JSON writers also tell the helper
 * whether every key is a string.
 */
using Weldevik.Serialization.TextConverters;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;
using Weldevik.Serialization.Internal;
using System.Collections;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting <see cref="IDictionary"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    /// <typeparam name="TDictionary">The dictionary concrete type.</typeparam>
    internal class TextDictionaryConverter<TDictionary> : BaseTextConverter<TDictionary>
        where TDictionary :
            IDictionary
    {
        /// <summary>
        /// The instance is always of TDictionary, not of a type named in the data, and each pair
        /// goes through IDictionary.Add, so a key that repeats in the data reaches Add a second
        /// time.
        /// </summary>
        internal override TDictionary FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            var dictionary = (TDictionary) InternalSerializer.CreateInstance(typeof(TDictionary));
            var entries = JsonSerializationHelper.ReadKeyValuePairs<object, object>(info, jsonValue);

            foreach (var entry in entries)
                dictionary.Add(entry.Key, entry.Value);

            return dictionary;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, TDictionary value)
        {
            var entries = new List<KeyValuePair<object, object>>();
            // Starts true and is ANDed with each key's check, so one non-string key makes it false
            // for good. For example, keys "a" then 1 give true, then false. An empty or null
            // dictionary leaves it true.
            var allKeysAreStrings = true;

            // A null dictionary yields an empty entry list, so the helper writes an empty set of
            // pairs rather than a null.
            if (value is not null)
                foreach (var key in value.Keys)
                {
                    allKeysAreStrings &= key is string;
                    entries.Add(new(key, value[key]));
                }

            return JsonSerializationHelper.WriteKeyValuePairs(info, entries, allKeysAreStrings);
        }

        internal override TDictionary? FromXml(XmlSerializationInfo info)
        {
            // The concrete type comes from the element, with TDictionary as the fallback. A null
            // result makes the method return default.
            var type = XmlSerializationHelper.GetType(info, info.Element, typeof(TDictionary));

            if (type is null)
                return default;

            var dictionary = (TDictionary) InternalSerializer.CreateInstance(type);
            var entries = XmlSerializationHelper.ReadKeyValuePairs<object, object>(info);

            foreach (var entry in entries)
                dictionary!.Add(entry.Key, entry.Value);

            return dictionary;
        }

        internal override void ToXml(XmlSerializationInfo info, TDictionary value)
        {
            var entries = new List<KeyValuePair<object, object>>();

            // The entries are copied into a list the same way as for JSON, and a null dictionary
            // again yields no pairs.
            if (value is not null)
                foreach (var key in value.Keys)
                    entries.Add(new(key, value[key]));

            XmlSerializationHelper.WriteKeyValuePairs(info, entries);
        }
    }

    /// <summary>
    /// Text converter for converting <see cref="IDictionary{TKey,TValue}"/> to and from
    /// string, JSON and XML data.
    /// </summary>
    /// <typeparam name="TDictionary">The dictionary concrete type.</typeparam>
    /// <typeparam name="TKey">The dictionary key type.</typeparam>
    /// <typeparam name="TValue">The dictionary value type.</typeparam>
    internal class TextDictionaryConverter<TDictionary, TKey, TValue> : BaseTextConverter<TDictionary>
        where TDictionary :
            IDictionary<TKey, TValue>
    {
        internal override TDictionary FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            var collection = (TDictionary) InternalSerializer.CreateInstance(typeof(TDictionary));
            var entries = JsonSerializationHelper.ReadKeyValuePairs<TKey, TValue>(info, jsonValue);
            // AddAll puts every entry into the new instance, which is typed as
            // IDictionary<TKey,TValue>.
            collection.AddAll(entries);
            return collection;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, TDictionary value)
        {
            // Decided from TKey alone, not per key. A dictionary keyed by object whose keys are
            // all strings still gives false.
            var allKeysAreStrings = typeof(TKey) == typeof(string);

            // The dictionary is passed as it stands, including when it is null, so the helper
            // handles a null value here.
            return JsonSerializationHelper.WriteKeyValuePairs(info, value, allKeysAreStrings);
        }

        internal override TDictionary? FromXml(XmlSerializationInfo info)
        {
            var type = XmlSerializationHelper.GetType(info, info.Element, typeof(TDictionary));

            if (type is null)
                return default;

            // The type resolved from the element may be a subtype of TDictionary, and the cast
            // requires it to be assignable to TDictionary.
            var dictionary = (TDictionary) InternalSerializer.CreateInstance(type);
            var entries = XmlSerializationHelper.ReadKeyValuePairs<TKey, TValue>(info);
            dictionary!.AddAll(entries);
            return dictionary;
        }

        internal override void ToXml(XmlSerializationInfo info, TDictionary value)
        {
            XmlSerializationHelper.WriteKeyValuePairs(info, value);
        }
    }
}
