/*
 * Reads and writes the bookkeeping properties the serializer adds to JSON objects ($id, $refid,
 * $type), and converts collections and key/value pairs to and from JSON arrays and objects. Each
 * item goes through a converter from TextConverterFactory. On write the converter is looked up by
 * the item's runtime type; on read it comes from the $type name, or from the declared item type
 * when there is none. SetType leaves out $type where the reader can fall back to the declared
 * type, and GetType with a default resolves it back the same way, so both sides must be given the
 * same declared type.
 */
using Weldevik.Serialization.Metadata;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Json;

internal static class JsonSerializationHelper
{
  /// <summary>
  /// $id is written on a JSON object that stands for a tracked instance, holding that instance's
  /// id.
  /// </summary>
  private const string IdPropertyName = "$id";

  /// <summary>
  /// $refid is written on a later occurrence of an instance already seen, holding the id of its
  /// first occurrence.
  /// </summary>
  private const string RefIdPropertyName = "$refid";

  /// <summary>
  /// $type holds the name produced by SerializationHelper.TypeToString under the options' binder.
  /// </summary>
  private const string TypePropertyName = "$type";

  /* ---------------------------------------------------------------------------- */

  #region ReadAndWrite Object Id

  public static int? GetId(this JsonObject jsonObject)
  {
    // An object with no $id property gives null.
    if (!jsonObject.TryGetValue(IdPropertyName, out JsonNumber? idValue))
      return null;

    return idValue.ToInt32();
  }

  public static void SetId(JsonObject jsonObject, int id)
  {
    jsonObject[IdPropertyName] = new JsonNumber(id);
  }

  #endregion

  /* ---------------------------------------------------------------------------- */

  #region ReadAndWrite Object Reference Id

  public static int? GetRefId(this JsonObject jsonObject)
  {
    if (!jsonObject.TryGetValue(RefIdPropertyName, out JsonNumber? refIdValue))
      return null;

    return refIdValue.ToInt32();
  }

  public static void SetRefId(JsonObject jsonObject, int id)
  {
    jsonObject[RefIdPropertyName] = new JsonNumber(id);
  }

  /// <summary>
  /// An object carrying $refid gets no $type from SetType, so the $refid must be written before
  /// SetType runs for this check to apply.
  /// </summary>
  private static bool IsRefId(JsonObject jsonObject)
  {
    return jsonObject.ContainsKey(RefIdPropertyName);
  }

  #endregion

  /* ---------------------------------------------------------------------------- */

  #region ReadAndWrite Object Type

  public static Type? GetType(JsonSerializationInfo info, JsonValue jsonValue)
  {
    // Arrays, strings and numbers can never carry a type name, so they give null here.
    string? typeName = (jsonValue as JsonObject)?.GetString(TypePropertyName);
    if (string.IsNullOrEmpty(typeName))
      return null;

    return SerializationHelper.StringToType(typeName, info.Options.SerializationBinder);
  }

  /// <summary>
  /// Unlike the overload above, a missing or empty $type does not give null: it resolves to the
  /// declared type, so an untyped JSON number read where int is declared is read as int.
  /// </summary>
  public static Type GetType(JsonSerializationInfo info, JsonValue jsonValue, Type defaultType)
  {
    defaultType ??= typeof(object);

    string? typeName = (jsonValue as JsonObject)?.GetString(TypePropertyName);
    if (string.IsNullOrEmpty(typeName))
      return defaultType;

    return SerializationHelper.StringToType(typeName, defaultType, info.Options.SerializationBinder);
  }

  public static void SetType(JsonSerializationInfo info, JsonValue jsonValue, Type type, Type defaultType)
  {
    if (jsonValue is not JsonObject jsonObject)
      return;

    defaultType ??= typeof(object);
    // When the declared type is object, the type name is always written. Otherwise it is skipped
    // when the runtime type equals the declared type or what GetNonNullableBaseType returns for
    // it.
    if (defaultType != typeof(object))
    {
      if (type == defaultType || type == defaultType.GetNonNullableBaseType())
        return;
    }

    if (IsRefId(jsonObject))
      return;

    string typeName = SerializationHelper.TypeToString(type, info.Options.SerializationBinder);
    jsonObject[TypePropertyName] = new JsonString(typeName);
  }

  #endregion

  /* ---------------------------------------------------------------------------- */

  #region ReadAndWrite Collection

  public static List<TItem> ReadCollection<TItem>(JsonSerializationInfo info, IEnumerable<JsonValue> jsonArray)
  {
    var list = new List<TItem>();

    if (jsonArray is not null)
    {
      foreach (var jsonItem in jsonArray)
      {
        // TItem is the fallback, so items written without $type are read as TItem.
        var itemType = GetType(info, jsonItem, typeof(TItem));
        if (itemType is null)
          continue;

        var converter = TextConverterFactory.GetConverter(itemType, false);
        var item = (converter is not null)
          ? converter.FromJson(info, jsonItem)
          : jsonItem.ToObject();

        list.Add((TItem)item!);
      }
    }

    return list;
  }

  public static JsonArray WriteCollection<TItem>(JsonSerializationInfo info, IEnumerable<TItem> collection)
  {
    var jsonArray = new JsonArray();

    // A null collection gives an empty array, not null.
    if (!object.Equals(collection, null))
    {
      foreach (var item in collection)
      {
        // Null items stay in the array as JSON null and skip the converter.
        if (object.Equals(item, null))
          jsonArray.Add(JsonNull.Value);

        else
        {
          var converter = TextConverterFactory.GetConverter(item.GetType(), true);
          // An item whose runtime type has no converter is left out, so the array can be shorter
          // than the collection.
          if (converter is not null)
          {
            var jsonItem = converter.ToJson(info, item);
            // The type is compared against TItem, so items of exactly the declared element type
            // carry no $type.
            SetType(info, jsonItem, converter.ConversionType, typeof(TItem));
            jsonArray.Add(jsonItem);
          }
        }
      }
    }

    return jsonArray;
  }

  #endregion

  /* ---------------------------------------------------------------------------- */

  #region ReadAndWrite KeyValuePairs

  public static List<KeyValuePair<TKey, TValue>> ReadKeyValuePairs<TKey, TValue>(
    JsonSerializationInfo info, JsonValue jsonValue)
  {
    var list = new List<KeyValuePair<TKey, TValue>>();

    // Object form: the property names are the keys, as written by WriteKeyValuePairs with
    // serializeAsJsonObject set.
    if (jsonValue is JsonObject jsonObject)
    {
      foreach (var jsonItem in jsonObject)
      {
        var itemKey = jsonItem.Key;
        // The type marker of a dictionary held as object is not one of its items.
        if (itemKey == TypePropertyName)
          continue;
        // The value's type comes from its own $type, falling back to TValue.
        var itemValueType = GetType(info, jsonItem.Value, typeof(TValue));
        if (itemValueType is null)
          continue;

        var converter = TextConverterFactory.GetConverter(itemValueType, false);
        var itemValue = (converter is not null)
          ? converter.FromJson(info, jsonItem.Value)
          : jsonItem.Value.ToObject();

        list.Add(new KeyValuePair<TKey, TValue>((TKey)(object)itemKey, (TValue)itemValue!));
      }

      return list;
    }

    // Array form: each element is an object with Key and Value members, each of which may carry
    // its own $type. An element that is not an object makes Cast throw InvalidCastException.
    if (jsonValue is JsonArray jsonArray)
    {
      foreach (JsonObject jsonItem in jsonArray.Cast<JsonObject>())
      {
        var jsonKey = jsonItem["Key"];
        var keyType = GetType(info, jsonKey, typeof(TKey));
        if (keyType is null)
          continue;

        var keyConverter = TextConverterFactory.GetConverter(keyType, false);
        var itemKey = (keyConverter is not null)
          ? keyConverter.FromJson(info, jsonKey)
          : jsonKey.ToObject();

        var jsonValue2 = jsonItem["Value"];
        var itemValueType = GetType(info, jsonValue2, typeof(TValue));
        if (itemValueType is null)
          continue;

        var valueConverter = TextConverterFactory.GetConverter(itemValueType, false);
        var itemValue = (valueConverter is not null)
          ? valueConverter.FromJson(info, jsonValue2)
          : jsonValue2.ToObject();

        list.Add(new KeyValuePair<TKey, TValue>((TKey)itemKey!, (TValue)itemValue!));
      }

      return list;
    }

    // Any other JSON value gives an empty list.
    return list;
  }

  public static JsonValue WriteKeyValuePairs<TKey, TValue>(
    JsonSerializationInfo info, IEnumerable<KeyValuePair<TKey, TValue>>? keyValuePairs, bool serializeAsJsonObject)
  {
    // Object form writes each key through ToString as a property name, with no $type for the key,
    // so on read the keys come back as property-name strings.
    if (serializeAsJsonObject)
    {
      var jsonObject = new JsonObject();

      if (keyValuePairs is not null)
      {
        foreach (var keyValuePair in keyValuePairs)
        {
          var itemKey = keyValuePair.Key.ToString();
          JsonValue jsonItemValue;
          var itemValue = keyValuePair.Value;
          // Null values become JSON null and skip the converter.
          if (object.Equals(itemValue, null))
          {
            jsonItemValue = JsonNull.Value;
          }
          else
          {
            var valueConverter = TextConverterFactory.GetConverter(itemValue.GetType(), true);
            jsonItemValue = valueConverter!.ToJson(info, itemValue);
            SetType(info, jsonItemValue, valueConverter.ConversionType, typeof(TValue));
          }

          jsonObject.Add(itemKey!, jsonItemValue);
        }
      }

      return jsonObject;
    }
    else
    {
      // Array form keeps keys of any type. Each pair becomes an object with Key and Value members,
      // and either side gets a $type where SetType finds one is needed.
      var jsonArray = new JsonArray();

      if (keyValuePairs is not null)
      {
        foreach (var keyValuePair in keyValuePairs)
        {
          var jsonItem = new JsonObject();

          JsonValue jsonItemKey;
          TKey? itemKey = keyValuePair.Key;
          if (object.Equals(itemKey, null))
          {
            jsonItemKey = JsonNull.Value;
          }
          else
          {
            var keyConverter = TextConverterFactory.GetConverter(itemKey.GetType(), true);
            jsonItemKey = keyConverter!.ToJson(info, itemKey);
            SetType(info, jsonItemKey, keyConverter.ConversionType, typeof(TKey));
          }

          JsonValue jsonItemValue;
          var itemValue = keyValuePair.Value;
          if (object.Equals(itemValue, null))
          {
            jsonItemValue = JsonNull.Value;
          }
          else
          {
            var valueConverter = TextConverterFactory.GetConverter(itemValue.GetType(), true);
            jsonItemValue = valueConverter!.ToJson(info, itemValue);
            SetType(info, jsonItemValue, valueConverter.ConversionType, typeof(TValue));
          }

          jsonItem.Add("Key", jsonItemKey);
          jsonItem.Add("Value", jsonItemValue);

          jsonArray.Add(jsonItem);
        }
      }

      return jsonArray;
    }
  }

  #endregion

  /* ---------------------------------------------------------------------------- */
}
