/*
 * Stores objects that implement ISerializable as the name and value entries that GetObjectData
 * produces. They are rebuilt from those entries through InternalSerializer.CreateInstance with a
 * filled SerializationInfo. Each entry is written as a record holding the entry name, the value's
 * type name from the options' serialization binder, and the value encoded by the converter for its
 * runtime type. JSON collects the records in an ObjectData array, and XML writes one ObjectData
 * child element per entry. Reading reverses this: the type name picks the converter, and an entry
 * with no type or no converter is added with a null value.
 */
namespace Weldevik.Serialization.TextConverters;

using Weldevik.Serialization.Internal;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;
using System.Runtime.Serialization;
using System.Xml.Linq;

internal class TextSerializableConverter<TSerializable> : BaseTextConverter<TSerializable>
    where TSerializable : ISerializable
{
    /// <summary>
    /// These key and element names are shared by both formats; NameKey and ValueKey come from
    /// SerializationEntry's property names, so they are Name and Value.
    /// </summary>
    private const string ObjectDataKey = "ObjectData";
    private const string NameKey = nameof(SerializationEntry.Name);
    private const string TypeKey = "Type";
    private const string ValueKey = nameof(SerializationEntry.Value);

    internal override TSerializable FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is not JsonObject jsonObject)
        {
            return default;
        }

        Type type = JsonSerializationHelper.GetType(info, jsonObject, typeof(TSerializable));
        if (type is null)
        {
            return default;
        }

        // Without an ObjectData array there is nothing to rebuild from, so default is returned
        // rather than an instance with no entries.
        if (jsonObject[ObjectDataKey] is not JsonArray jsonObjectData)
        {
            return default;
        }

        SerializationInfo serializationInfo = InternalSerializer.CreateSerializationInfo(type);
        // Array items that are not JSON objects are skipped.
        foreach (JsonObject jsonObjectValue in jsonObjectData.OfType<JsonObject>())
        {
            string name = jsonObjectValue.GetString(NameKey);
            // An entry without a name cannot be added to SerializationInfo, so it is dropped.
            if (name is null)
            {
                continue;
            }

            string typeName = jsonObjectValue.GetString(TypeKey);
            Type typeValue = null;
            if (typeName is not null)
            {
                // The type name is resolved through the same binder that produced it when writing.
                typeValue = InternalSerializer.StringToType(info.Options.SerializationBinder, typeName, null);
            }

            jsonObjectValue.TryGetValue(ValueKey, out JsonValue jsonValue2);
            object value = null;
            // An entry written from a null value has no Type key and is restored as null.
            if (typeValue is not null)
            {
                JsonSerializationInfo iinfo = new(info);
                ITextConverter converter = TextConverterFactory.GetConverter(typeValue, true);
                if (converter is not null)
                {
                    value = converter.FromJson(iinfo, jsonValue2);
                }
            }

            // SerializationInfo.AddValue throws when a name has already been added, so a document
            // that repeats an entry name fails here.
            serializationInfo.AddValue(name, value);
        }

        return (TSerializable)InternalSerializer.CreateInstance(type, serializationInfo);
    }
    internal override JsonValue ToJson(JsonSerializationInfo info, TSerializable value)
    {
        Type type = value.GetType();
        JsonObject jsonObject = [];
        // The runtime type is recorded with no declared type to compare against, so FromJson can
        // resolve the concrete type.
        JsonSerializationHelper.SetType(info, jsonObject, type, null);

        SerializationInfo serializationInfo = InternalSerializer.CreateSerializationInfo(type);
        StreamingContext context = InternalSerializer.CreateStreamingContext();
        // GetObjectData fills serializationInfo with the entries that are written out below.
        value?.GetObjectData(serializationInfo, context);

        JsonArray jsonObjectData = [];
        jsonObject[ObjectDataKey] = jsonObjectData;

        SerializationInfoEnumerator serializationInfoEnumerator = serializationInfo.GetEnumerator();
        while (serializationInfoEnumerator.MoveNext())
        {
            SerializationEntry serializationEntry = serializationInfoEnumerator.Current;

            JsonObject jsonObjectValue = [];
            jsonObjectData.Add(jsonObjectValue);
            jsonObjectValue[NameKey] = new JsonString(serializationEntry.Name);

            object serializationEntryValue = serializationEntry.Value;
            // A null entry value gets only its Name key.
            if (serializationEntryValue is not null)
            {
                Type serializationEntryValueType = serializationEntryValue.GetType();
                jsonObjectValue[TypeKey] = new JsonString(InternalSerializer.TypeToString(info.Options.SerializationBinder, serializationEntryValueType));

                JsonSerializationInfo iinfo = new(info);
                ITextConverter converter = TextConverterFactory.GetConverter(serializationEntryValueType, true);
                // When no converter exists for the value's type, the record keeps its Type key but
                // has no Value key.
                if (converter is not null)
                {
                    JsonValue jsonValue = converter.ToJson(iinfo, serializationEntryValue);
                    jsonObjectValue[ValueKey] = jsonValue;
                }
            }
        }

        return jsonObject;
    }

    internal override TSerializable FromXml(XmlSerializationInfo info)
    {
        Type type = XmlSerializationHelper.GetType(info, info.Element, typeof(TSerializable));
        if (type is null)
        {
            return default;
        }

        SerializationInfo serializationInfo = InternalSerializer.CreateSerializationInfo(type);
        // Each ObjectData child is one entry; other children are ignored.
        foreach (XElement xElement in info.Element.Elements().Where(x => x.Name == ObjectDataKey))
        {
            // First throws InvalidOperationException when an ObjectData element has no Name child,
            // whereas the JSON path skips such an entry.
            string name = xElement.Elements().First(x => x.Name == NameKey).Value;

            Type typeValue = null;
            XElement xElementTypeName = xElement.Elements().FirstOrDefault(x => x.Name == TypeKey);
            if (xElementTypeName is not null)
            {
                typeValue = SerializationHelper.StringToType(xElementTypeName.Value, info.Options.SerializationBinder);
            }

            object value = null;
            // An entry without a Type element or without a Value element is restored as null.
            if (typeValue is not null)
            {
                XElement xElementValue = xElement.Elements().FirstOrDefault(x => x.Name == ValueKey);
                if (xElementValue is not null)
                {
                    XmlSerializationInfo localInfo = new(info, xElementValue);
                    ITextConverter converter = TextConverterFactory.GetConverter(typeValue, true);
                    if (converter is not null)
                    {
                        value = converter.FromXml(localInfo);
                    }
                }
            }

            serializationInfo.AddValue(name, value);
        }

        return (TSerializable)InternalSerializer.CreateInstance(type, serializationInfo);
    }
    internal override void ToXml(XmlSerializationInfo info, TSerializable value)
    {
        Type type = value.GetType();
        XmlSerializationHelper.SetType(info, info.Element, type);

        SerializationInfo serializationInfo = InternalSerializer.CreateSerializationInfo(type);
        StreamingContext context = InternalSerializer.CreateStreamingContext();
        value?.GetObjectData(serializationInfo, context);

        SerializationInfoEnumerator serializationInfoEnumerator = serializationInfo.GetEnumerator();
        while (serializationInfoEnumerator.MoveNext())
        {
            SerializationEntry serializationEntry = serializationInfoEnumerator.Current;

            XElement xElementEntry = new(ObjectDataKey);
            info.Element.Add(xElementEntry);

            XElement xElementEntryName = new(NameKey);
            xElementEntry.Add(xElementEntryName);
            xElementEntryName.Value = serializationEntry.Name;

            object serializationEntryValue = serializationEntry.Value;
            if (serializationEntryValue is not null)
            {
                Type serializationEntryValueType = serializationEntryValue.GetType();

                XElement xElementEntryValueType = new(TypeKey);
                xElementEntry.Add(xElementEntryValueType);
                // A type the binder cannot name is written as an empty Type element.
                xElementEntryValueType.Value = SerializationHelper.TypeToString(serializationEntryValueType, info.Options.SerializationBinder) ?? string.Empty;

                ITextConverter converter = TextConverterFactory.GetConverter(serializationEntryValueType, true);
                // The Value element is added only when a converter exists; otherwise FromXml finds
                // none and stores null.
                if (converter is not null)
                {
                    XElement xElementEntryValue = new(ValueKey);
                    xElementEntry.Add(xElementEntryValue);

                    XmlSerializationInfo localInfo = new(info, xElementEntryValue);
                    converter.ToXml(localInfo, serializationEntryValue);
                }
            }
        }
    }
}
