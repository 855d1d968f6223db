/*
 * Serializes a general object member by member, using the meta model of its runtime type for the
 * member list, each member's converter and the serialization callbacks. Both directions share a
 * reference container held by the info object. On write, each instance is registered once. On
 * read, an element carrying a reference id is answered from the container instead of building a
 * new object. Otherwise reading creates the instance, runs OnDeserializing, registers the instance
 * under its id, fills the writable members through their own converters with child infos, and runs
 * OnDeserialized last. Writing mirrors this, with OnSerializing and OnSerialized around the
 * readable members.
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
	internal class TextObjectConverter<T> : BaseTextConverter<T>
	{
		internal override T FromJson(JsonSerializationInfo info, JsonValue jsonValue)
		{
			// A value that is not an object yields default(T), which is null for reference types.
			if (!(jsonValue is JsonObject element))
			{
				return default(T);
			}
			int? refId = element.GetRefId();
			if (refId.HasValue)
			{
				// A reference id returns the instance already built, so shared and cyclic
				// references come back as the same object.
				return (T)info.Container.GetInstance(refId.Value);
			}
			// The element may name a more derived type than T, and that type drives both the
			// creation and the member list.
			Type type = info.GetType(element, typeof(T));
			SerializationMetaType metaType = SerializationMetaModel.Default.GetMetaType(type);
			T val = (T)BaseSerializer.CreateInstance(type);
			StreamingContext context = BaseSerializer.CreateStreamingContext();
			metaType.OnDeserializing(context, val);
			int? id = element.GetId();
			// The instance is registered before its members are read, so a cyclic member that
			// refers back to this object can find it by id.
			if (id.HasValue)
			{
				info.Container.Add(id.Value, val);
			}
			foreach (SerializationMetaMember member in metaType.Members)
			{
				// Members that are read-only or absent from the JSON keep whatever value the new
				// instance already has.
				if (!member.CanWrite || !element.TryGetValue(member.Name, out var value))
				{
					continue;
				}
				ITextConverter textConverter = member.TextConverter;
				JsonSerializationInfo info2 = new JsonSerializationInfo(info, member);
				object value2 = textConverter.FromJson(info2, value);
				member.SetValue(val, value2);
			}
			metaType.OnDeserialized(context, val);
			return val;
		}

		internal override JsonValue ToJson(JsonSerializationInfo info, T value)
		{
			Type type = value.GetType();
			SerializationMetaType metaType = SerializationMetaModel.Default.GetMetaType(type);
			StreamingContext context = BaseSerializer.CreateStreamingContext();
			metaType.OnSerializing(context, value);
			JsonObject jsonObject = new JsonObject();
			// When the container does not accept the object, this empty object is returned with no
			// members, and OnSerialized is not called.
			if (!info.Container.Add(jsonObject, value))
			{
				return jsonObject;
			}
			foreach (SerializationMetaMember member in metaType.Members)
			{
				if (member.CanRead)
				{
					object value2 = member.GetValue(value);
					// A null value is still passed through its converter unless the member is
					// marked to omit nulls.
					if (value2 != null || !member.OmitIfNull)
					{
						ITextConverter textConverter = member.TextConverter;
						JsonSerializationInfo info2 = new JsonSerializationInfo(info, member);
						JsonValue jsonValue = textConverter.ToJson(info2, value2);
						if (value2 != null)
						{
							Type type2 = value2.GetType();
							// Only non-null values reach SetType, which gets the runtime type
							// together with the member's declared type.
							info.SetType(jsonValue, type2, member.MemberType);
						}
						jsonObject[member.Name] = jsonValue;
					}
				}
			}
			metaType.OnSerialized(context, value);
			return jsonObject;
		}

		internal override T FromXml(XmlSerializationInfo info)
		{
			int? refId = info.Element.GetRefId();
			if (refId.HasValue)
			{
				return (T)info.Container.GetInstance(refId.Value);
			}
			Type type = info.GetType(info.Element, typeof(T));
			SerializationMetaType metaType = SerializationMetaModel.Default.GetMetaType(type);
			T val = (T)BaseSerializer.CreateInstance(type);
			StreamingContext context = BaseSerializer.CreateStreamingContext();
			metaType.OnDeserializing(context, val);
			int? id = info.Element.GetId();
			if (id.HasValue)
			{
				info.Container.Add(id.Value, val);
			}
			SerializationMetaMember[] members = metaType.Members;
			foreach (SerializationMetaMember member in members)
			{
				if (!member.CanWrite)
				{
					continue;
				}
				// Only the first child element with the member's name is used, and any later
				// duplicates are ignored.
				XElement xElement = info.Element.Elements().FirstOrDefault((XElement x) => x.Name == member.Name);
				if (xElement == null)
				{
					continue;
				}
				ITextConverter textConverter = member.TextConverter;
				XmlSerializationInfo info2 = new XmlSerializationInfo(info, xElement, member);
				object value = textConverter.FromXml(info2);
				member.SetValue(val, value);
			}
			metaType.OnDeserialized(context, val);
			return val;
		}

		internal override void ToXml(XmlSerializationInfo info, T value)
		{
			if (info.Container.Add(info.Element, value))
			{
				Type type = value.GetType();
				SerializationMetaType metaType = SerializationMetaModel.Default.GetMetaType(type);
				StreamingContext context = BaseSerializer.CreateStreamingContext();
				metaType.OnSerializing(context, value);
				SerializationMetaMember[] members = metaType.Members;
				foreach (SerializationMetaMember serializationMetaMember in members)
				{
					if (!serializationMetaMember.CanRead)
					{
						continue;
					}
					// The child element is added before the value is read, so a null member still
					// appears and is marked null. The XML path has no omit-if-null check.
					XElement xElement = new XElement(serializationMetaMember.Name);
					info.Element.Add(xElement);
					object obj = serializationMetaMember.GetValue(value);
					if (object.Equals(obj, null))
					{
						xElement.SetNull();
						continue;
					}
					Type type2 = obj.GetType();
					info.SetType(xElement, type2, serializationMetaMember.MemberType);
					ITextConverter textConverter = serializationMetaMember.TextConverter;
					XmlSerializationInfo info2 = new XmlSerializationInfo(info, xElement, serializationMetaMember);
					textConverter.ToXml(info2, obj);
				}
				metaType.OnSerialized(context, value);
			}
		}
	}
}
