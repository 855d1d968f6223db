/*
 * Serializes ISerializable objects through their own GetObjectData. Each SerializationInfo entry
 * is stored as a record holding its name, the runtime type of its value and the value itself. In
 * JSON the records form an array under ObjectData, and in XML each record is a separate ObjectData
 * child element. Reading rebuilds a SerializationInfo from the records, converting each value with
 * the converter for its recorded type. It then hands that info to BaseSerializer.CreateInstance
 * together with the resolved type. No reference container is used on this path.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
	internal class TextSerializableConverter<TSerializable> : BaseTextConverter<TSerializable> where TSerializable : ISerializable
	{
		private const string ObjectDataKey = "ObjectData";

		private const string NameKey = "Name";

		private const string TypeKey = "Type";

		private const string ValueKey = "Value";

		internal override TSerializable FromJson(JsonSerializationInfo info, JsonValue jsonValue)
		{
			if (!(jsonValue is JsonObject element))
			{
				// A non-object value yields default, and so does an object without an ObjectData
				// array, as checked below.
				return default(TSerializable);
			}
			Type type = info.GetType(element, typeof(TSerializable));
			JsonArray jsonArray = element[ObjectDataKey] as JsonArray;
			if (jsonArray == null)
			{
				return default(TSerializable);
			}
			SerializationInfo serializationInfo = BaseSerializer.CreateSerializationInfo(type);
			// Array items that are not JSON objects are skipped.
			JsonObject[] array = jsonArray.OfType<JsonObject>().ToArray();
			foreach (JsonObject jsonObject in array)
			{
				string @string = jsonObject.GetString(NameKey);
				string string2 = jsonObject.GetString(TypeKey);
				Type type2 = null;
				// A record without a Type key leaves its value null, even when a Value is present.
				if (string2 != null)
				{
					type2 = BaseSerializer.StringToType(info.Options.SerializationBinder, string2);
				}
				jsonObject.TryGetValue(ValueKey, out var obj);
				object value = null;
				if (obj != null && type2 != null)
				{
					JsonSerializationInfo info2 = new JsonSerializationInfo(info);
					value = TextConverterFactory.GetConverter(type2, true).FromJson(info2, obj);
				}
				// SerializationInfo.AddValue throws when the same name appears in two records.
				serializationInfo.AddValue(@string, value);
			}
			return (TSerializable)BaseSerializer.CreateInstance(type, serializationInfo);
		}

		internal override JsonValue ToJson(JsonSerializationInfo info, TSerializable value)
		{
			Type type = value.GetType();
			JsonObject jsonObject = new JsonObject();
			// The type is stored on the object, where FromJson reads it back through info.GetType
			// to choose the instance to create.
			info.SetType(jsonObject, type);
			SerializationInfo serializationInfo = BaseSerializer.CreateSerializationInfo(type);
			StreamingContext context = BaseSerializer.CreateStreamingContext();
			value.GetObjectData(serializationInfo, context);
			JsonArray jsonArray2 = new JsonArray();
			// The array is attached first and then filled in place as the entries are enumerated.
			jsonObject[ObjectDataKey] = jsonArray2;
			SerializationInfoEnumerator enumerator = serializationInfo.GetEnumerator();
			while (enumerator.MoveNext())
			{
				SerializationEntry current = enumerator.Current;
				JsonObject jsonObject2 = new JsonObject();
				jsonArray2.Add(jsonObject2);
				jsonObject2[NameKey] = new JsonString(current.Name);
				object value2 = current.Value;
				// A null entry gets only a Name, which the reader turns back into a null value.
				if (value2 != null)
				{
					Type type2 = value2.GetType();
					jsonObject2[TypeKey] = new JsonString(BaseSerializer.TypeToString(info.Options.SerializationBinder, type2));
					JsonSerializationInfo info2 = new JsonSerializationInfo(info);
					// Each value goes through the converter chosen by its runtime type, with a
					// child info built from the current one.
					JsonValue jsonValue = TextConverterFactory.GetConverter(type2, true).ToJson(info2, value2);
					jsonObject2[ValueKey] = jsonValue;
				}
			}
			return jsonObject;
		}

		internal override TSerializable FromXml(XmlSerializationInfo info)
		{
			Type type = info.GetType(info.Element, typeof(TSerializable));
			SerializationInfo serializationInfo = BaseSerializer.CreateSerializationInfo(type);
			// Child elements other than ObjectData are ignored.
			foreach (XElement item in from x in info.Element.Elements()
				where x.Name == ObjectDataKey
				select x)
			{
				// First throws if a record has no Name child.
				string value = item.Elements().First((XElement x) => x.Name == NameKey).Value;
				Type type2 = null;
				XElement xElement = item.Elements().FirstOrDefault((XElement x) => x.Name == TypeKey);
				if (xElement != null)
				{
					// XML resolves the type through SerializationHelper while JSON uses
					// BaseSerializer. Both take the options' binder.
					type2 = SerializationHelper.StringToType(xElement.Value, info.Options.SerializationBinder);
				}
				object value2 = null;
				if (type2 != null)
				{
					XElement xElement2 = item.Elements().FirstOrDefault((XElement x) => x.Name == ValueKey);
					if (xElement2 != null)
					{
						ITextConverter textConverter = TextConverterFactory.GetConverter(type2, true);
						XmlSerializationInfo info2 = new XmlSerializationInfo(info, xElement2);
						value2 = textConverter.FromXml(info2);
					}
				}
				serializationInfo.AddValue(value, value2);
			}
			return (TSerializable)BaseSerializer.CreateInstance(type, serializationInfo);
		}

		internal override void ToXml(XmlSerializationInfo info, TSerializable value)
		{
			Type type = value.GetType();
			info.SetType(info.Element, type);
			SerializationInfo serializationInfo = BaseSerializer.CreateSerializationInfo(type);
			StreamingContext context = BaseSerializer.CreateStreamingContext();
			value.GetObjectData(serializationInfo, context);
			SerializationInfoEnumerator enumerator = serializationInfo.GetEnumerator();
			while (enumerator.MoveNext())
			{
				SerializationEntry current = enumerator.Current;
				// Each entry becomes one ObjectData element holding a Name child. Non-null values
				// also get Type and Value children.
				XElement xElement = new XElement(ObjectDataKey);
				info.Element.Add(xElement);
				XElement xElement2 = new XElement(NameKey);
				xElement.Add(xElement2);
				xElement2.Value = current.Name;
				object value2 = current.Value;
				if (value2 != null)
				{
					Type type2 = value2.GetType();
					XElement xElement3 = new XElement(TypeKey);
					xElement.Add(xElement3);
					xElement3.Value = SerializationHelper.TypeToString(type2, info.Options.SerializationBinder);
					ITextConverter textConverter = TextConverterFactory.GetConverter(type2, true);
					XElement xElement4 = new XElement(ValueKey);
					xElement.Add(xElement4);
					XmlSerializationInfo info2 = new XmlSerializationInfo(info, xElement4);
					textConverter.ToXml(info2, value2);
				}
			}
		}
	}
}
