/*
 * Two converters move dictionaries to and from JSON and XML. One handles the non-generic
 * IDictionary, with keys and values typed as object; the other handles IDictionary<TKey, TValue>.
 * Both create the target through BaseSerializer.CreateInstance and then fill it with pairs read by
 * JsonSerializationHelper or XmlSerializationHelper. Writing hands the entries to the same helpers
 * as key-value pairs. For XML the type to create is resolved from the element by
 * XmlSerializationHelper.GetType, whereas JSON always creates TDictionary itself.
 */
using System.Collections;
using System.Collections.Generic;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextDictionaryConverter<TDictionary> : BaseTextConverter<TDictionary>
        where TDictionary : IDictionary
    {
        internal override TDictionary FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            var result = (TDictionary)BaseSerializer.CreateInstance(typeof(TDictionary));
            var kvps = JsonSerializationHelper.ReadDictionary<object, object>(info, jsonValue);
            foreach (var kvp in kvps)
            {
                // IDictionary.Add throws when a key is already present, so a repeated key in the
                // input stops the read instead of overwriting the earlier entry.
                result.Add(kvp.Key, kvp.Value);
            }
            return result;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, TDictionary value)
        {
            var list = new List<KeyValuePair<object, object>>();
            // The flag starts true and is cleared by the first key that is not a string, so an
            // empty dictionary still counts as all-string. The result is passed to
            // WriteDictionary.
            var allAreOfTypeString = true;
            foreach (var key in value.Keys)
            {
                allAreOfTypeString &= key is string;
                // Each value is fetched through the dictionary's indexer using the key just
                // enumerated, which produces the object-typed pairs the helper expects.
                list.Add(new KeyValuePair<object, object>(key, value[key]));
            }
            return JsonSerializationHelper.WriteDictionary<object, object>(info, list, allAreOfTypeString);
        }

        internal override TDictionary FromXml(XmlSerializationInfo info)
        {
            // The element is consulted for its type, with TDictionary passed to GetType, so the
            // instance created may be of a type named in the XML.
            var result = (TDictionary)BaseSerializer.CreateInstance(XmlSerializationHelper.GetType(info, info.Element, typeof(TDictionary)));
            var kvps = XmlSerializationHelper.ReadKeyValuePairs<object, object>(info);
            foreach (var kvp in kvps)
            {
                result.Add(kvp.Key, kvp.Value);
            }
            return result;
        }

        internal override void ToXml(XmlSerializationInfo info, TDictionary value)
        {
            var list = new List<KeyValuePair<object, object>>();
            foreach (var key in value.Keys)
            {
                list.Add(new KeyValuePair<object, object>(key, value[key]));
            }
            XmlSerializationHelper.WriteKeyValuePairs<object, object>(info, list);
        }
    }

    internal class TextDictionaryConverter<TDictionary, TKey, TValue> : BaseTextConverter<TDictionary>
        where TDictionary : IDictionary<TKey, TValue>
    {
        internal override TDictionary FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            var result = (TDictionary)BaseSerializer.CreateInstance(typeof(TDictionary));
            var kvps = JsonSerializationHelper.ReadDictionary<TKey, TValue>(info, jsonValue);
            result.AddAll(kvps);
            return result;
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, TDictionary value)
        {
            // Decided from the key type alone, without looking at entries, so a dictionary with
            // object keys that all happen to be strings is not flagged.
            var allAreOfTypeString = typeof(TKey) == typeof(string);
            return JsonSerializationHelper.WriteDictionary<TKey, TValue>(info, value, allAreOfTypeString);
        }

        internal override TDictionary FromXml(XmlSerializationInfo info)
        {
            var result = (TDictionary)BaseSerializer.CreateInstance(XmlSerializationHelper.GetType(info, info.Element, typeof(TDictionary)));
            var kvps = XmlSerializationHelper.ReadKeyValuePairs<TKey, TValue>(info);
            result.AddAll(kvps);
            return result;
        }

        internal override void ToXml(XmlSerializationInfo info, TDictionary value)
        {
            // The generic dictionary already enumerates KeyValuePair<TKey, TValue>, so it is
            // passed to the helper directly with no copy, unlike the non-generic version.
            XmlSerializationHelper.WriteKeyValuePairs<TKey, TValue>(info, value);
        }
    }
}
