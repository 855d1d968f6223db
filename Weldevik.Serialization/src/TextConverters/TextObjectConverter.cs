/*
 * Reads and writes any object member by member, in JSON and XML, using the members listed by the
 * metadata model and a converter from the factory for each member value. Reading creates the
 * instance, runs OnDeserializing, registers the instance in info.Container under its id, fills the
 * writable members and then runs OnDeserialized. Writing runs OnSerializing, registers the value
 * in the container, emits each readable member and then runs OnSerialized. Reference ids are
 * resolved through the container, and each member is handled with an info built from the parent's.
 * Member converters are chosen by the stored or runtime type, not the declared one.
 */
namespace Weldevik.Serialization.TextConverters;

using Weldevik.Serialization.Internal;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Metadata;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;
using System.Runtime.Serialization;
using System.Xml.Linq;

internal class TextObjectConverter<T> : BaseTextConverter<T>
{
    /// <summary>
    /// Returns default for any value that is not a JSON object, a JSON null among them.
    /// </summary>
    internal override T FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        if (jsonValue is not JsonObject jsonObject)
        {
            return default;
        }

        // A reference id means the object was already written elsewhere in the document, so the
        // instance registered for it is returned and no members are read.
        int? refId = jsonObject.GetRefId();
        if (refId.HasValue)
        {
            return (T)info.Container.GetInstance(refId.Value);
        }

        // The concrete type is resolved from the object with T as the declared type; when none is
        // found, default is returned.
        Type type = JsonSerializationHelper.GetType(info, jsonObject, typeof(T));
        if (type is null)
        {
            return default;
        }

        SerializationMetaType metaType = SerializationMetaModel.Default.GetMetaType(type);
        object o = InternalSerializer.CreateInstance(type);
        StreamingContext context = InternalSerializer.CreateStreamingContext();
        // OnDeserializing runs on the fresh instance before any member is set.
        metaType?.OnDeserializing(context, o);

        // The instance is registered before its members are read, so a nested member whose
        // reference id points back at this object resolves to this same instance, and cycles come
        // back as cycles.
        int? id = jsonObject.GetId();
        if (id.HasValue)
        {
            info.Container.Add(id.Value, o);
        }

        if (metaType is not null)
        {
            foreach (SerializationMetaMember member in metaType.Members)
            {
                // Members that cannot be written, or have no key in the object, keep whatever the
                // constructor and OnDeserializing left in them.
                if (member.CanWrite && jsonObject.TryGetValue(member.Name, out JsonValue memberJsonValue))
                {
                    // The converter follows the stored type, so a member declared as object reads
                    // back what it held; a value with no converter (object) is read as is.
                    Type memberType = JsonSerializationHelper.GetType(info, memberJsonValue, member.MemberType);
                    ITextConverter memberConverter = TextConverterFactory.GetConverter(memberType, true);
                    JsonSerializationInfo localInfo = new(info, member);
                    // Without a converter, the raw JSON value is turned into a plain object.
                    object value = memberConverter is not null ? memberConverter.FromJson(localInfo, memberJsonValue) : memberJsonValue.ToObject();
                    // o is passed by reference, so SetValue can replace the instance that the
                    // method later returns.
                    member.SetValue(ref o, value);
                }
            }
        }

        metaType?.OnDeserialized(context, o);

        return (T)o;
    }
    /// <summary>
    /// A null value becomes JSON null, and no callbacks run.
    /// </summary>
    internal override JsonValue ToJson(JsonSerializationInfo info, T value)
    {
        if (value is null)
        {
            return JsonNull.Value;
        }

        Type type = value.GetType();
        SerializationMetaType metaType = SerializationMetaModel.Default.GetMetaType(type);
        StreamingContext context = InternalSerializer.CreateStreamingContext();
        metaType?.OnSerializing(context, value);

        JsonObject jsonObject = [];
        // When the container's Add reports false, no members are written and the object is
        // returned as Add left it; OnSerializing has already run by then, while OnSerialized does
        // not run.
        if (!info.Container.Add(jsonObject, value))
        {
            return jsonObject;
        }

        if (metaType is not null)
        {
            foreach (SerializationMetaMember member in metaType.Members)
            {
                if (member.CanRead)
                {
                    object memberValue = member.GetValue(value);
                    // A null member marked OmitIfNull leaves no key at all, so reading the object
                    // back leaves that member untouched.
                    if (memberValue is null && member.OmitIfNull)
                    {
                        continue;
                    }

                    // The converter follows the value's runtime type, not the declared one.
                    ITextConverter memberConverter = memberValue is null ? member.TextConverter : TextConverterFactory.GetConverter(memberValue.GetType(), true);
                    JsonSerializationInfo localInfo = new(info, member);
                    // A null member uses the member's own converter; if there is none, or it
                    // returns null, JSON null is written.
                    JsonValue memberJsonValue = memberConverter?.ToJson(localInfo, memberValue) ?? JsonNull.Value;
                    if (memberValue is not null)
                    {
                        Type runtimeMemberType = memberValue.GetType();
                        // Type information is added only for non-null values, comparing the
                        // runtime type with the declared member type; FromJson reads it to pick
                        // the same converter.
                        JsonSerializationHelper.SetType(info, memberJsonValue, runtimeMemberType, member.MemberType);
                    }

                    jsonObject[member.Name] = memberJsonValue;
                }
            }
        }

        metaType?.OnSerialized(context, value);

        return jsonObject;
    }

    /// <summary>
    /// Mirrors FromJson over info.Element, taking member values from child elements named after the
    /// members.
    /// </summary>
    internal override T FromXml(XmlSerializationInfo info)
    {
        int? refId = info.Element.GetRefId();
        if (refId.HasValue)
        {
            return (T)info.Container.GetInstance(refId.Value);
        }

        Type type = XmlSerializationHelper.GetType(info, info.Element, typeof(T));
        if (type is null)
        {
            return default;
        }

        SerializationMetaType metaType = SerializationMetaModel.Default.GetMetaType(type);
        object o = InternalSerializer.CreateInstance(type);
        StreamingContext context = InternalSerializer.CreateStreamingContext();
        metaType?.OnDeserializing(context, o);

        int? id = info.Element.GetId();
        if (id.HasValue)
        {
            info.Container.Add(id.Value, o);
        }

        if (metaType is not null)
        {
            foreach (SerializationMetaMember member in metaType.Members)
            {
                if (member.CanWrite)
                {
                    // Only the first child with the member's name is used; later duplicates are
                    // ignored.
                    XElement memberElement = info.Element.Elements().FirstOrDefault(x => x.Name == member.Name);
                    if (memberElement is not null)
                    {
                        // The converter follows the stored type, so a member declared as object
                        // reads back what it held.
                        Type memberType = XmlSerializationHelper.GetType(info, memberElement, member.MemberType);
                        ITextConverter memberConverter = TextConverterFactory.GetConverter(memberType, true);
                        XmlSerializationInfo localInfo = new(info, memberElement, member);
                        // Unlike the JSON path, a member with no converter is set to null rather
                        // than to a raw value.
                        object value = memberConverter?.FromXml(localInfo);
                        member.SetValue(ref o, value);
                    }
                }
            }
        }

        metaType?.OnDeserialized(context, o);

        return (T)o;
    }
    /// <summary>
    /// info.Element is registered in the container before OnSerializing, so a value that is seen
    /// again skips both callbacks and all of its members.
    /// </summary>
    internal override void ToXml(XmlSerializationInfo info, T value)
    {
        if (value is null)
        {
            return;
        }
        if (!info.Container.Add(info.Element, value))
        {
            return;
        }

        Type type = value.GetType();
        SerializationMetaType metaType = SerializationMetaModel.Default.GetMetaType(type);
        StreamingContext context = InternalSerializer.CreateStreamingContext();
        metaType?.OnSerializing(context, value);

        if (metaType is not null)
        {
            foreach (SerializationMetaMember member in metaType.Members)
            {
                if (member.CanRead)
                {
                    object memberValue = member.GetValue(value);
                    if (Equals(memberValue, null) && member.OmitIfNull)
                    {
                        continue;
                    }

                    XElement memberElement = new(member.Name);
                    info.Element.Add(memberElement);

                    if (Equals(memberValue, null))
                    {
                        // A null member still gets an element, marked as null, so FromXml finds it
                        // and sets the member, whereas an omitted member is left untouched.
                        memberElement.SetNull();
                    }
                    else
                    {
                        Type runtimeMemberType = memberValue.GetType();
                        XmlSerializationHelper.SetType(info, memberElement, runtimeMemberType, member.MemberType);
                        ITextConverter memberConverter = TextConverterFactory.GetConverter(runtimeMemberType, true);
                        XmlSerializationInfo localInfo = new(info, memberElement, member);
                        memberConverter.ToXml(localInfo, memberValue);
                    }
                }
            }
        }

        metaType?.OnSerialized(context, value);
    }
}
