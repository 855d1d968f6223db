/*
 * Reads and writes the XML conventions shared by the converters. These are the Id, RefId, IsNull
 * and Type attributes, Item elements for collection members, and Key/Value child pairs for
 * dictionary entries. Every collection or pair reader picks a converter from TextConverterFactory,
 * using the element's Type attribute or else the static generic type. It then hands that converter
 * a child XmlSerializationInfo built from the parent, so the options and object container reach
 * every nested element. The writers mirror this: they leave out the Type attribute when the
 * runtime type matches the declared one, and they mark null values with IsNull instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Xml;
internal static class XmlSerializationHelper
{
    /// <summary>
    /// The serializer writes its top-level value under this element name and looks for it under the
    /// same name when reading.
    /// </summary>
    internal const string RootElementName = "Root";

    private const string ItemElementName = "Item";
    private const string KeyElementName = "Key";
    private const string ValueElementName = "Value";

    private const string IdAttributeName = "Id";
    private const string RefIdAttributeName = "RefId";
    private const string IsNullAttributeName = "IsNull";
    private const string TypeAttributeName = "Type";


    /// <summary>
    /// An Id attribute that is missing or does not parse as an integer gives null and not an
    /// exception. For example, "12" gives 12 and "abc" gives null.
    /// </summary>
    public static int? GetId(XElement element)
    {
        var attribute = element.Attributes().FirstOrDefault(x => x.Name == IdAttributeName);
        if (attribute != null && int.TryParse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int id))
        {
            return id;
        }
        return null;
    }

    public static void SetId(XElement element, int id)
    {
        // The "D" format with the invariant culture writes plain digits that GetId parses back
        // whatever the current culture is.
        element.Add(new XAttribute(IdAttributeName, id.ToString("D", CultureInfo.InvariantCulture)));
    }


    /// <summary>
    /// Works like GetId for the RefId attribute, giving null when the attribute is missing or not
    /// an integer.
    /// </summary>
    public static int? GetRefId(XElement element)
    {
        var attribute = element.Attributes().FirstOrDefault(x => x.Name == RefIdAttributeName);
        if (attribute != null && int.TryParse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id))
        {
            return id;
        }
        return null;
    }

    public static void SetRefId(XElement element, int id)
    {
        element.Add(new XAttribute(RefIdAttributeName, id.ToString("D", CultureInfo.InvariantCulture)));
    }


    /// <summary>
    /// The match is ordinal, so only the exact string that SetNull writes counts. For example,
    /// IsNull="True" is null but IsNull="true" is not.
    /// </summary>
    public static bool IsNull(XElement element)
    {
        return element.Attributes().Any(x => x.Name == IsNullAttributeName && x.Value == bool.TrueString);
    }

    public static void SetNull(XElement element)
    {
        element.Add(new XAttribute(IsNullAttributeName, bool.TrueString));
    }


    /// <summary>
    /// A missing or empty Type attribute gives defaultType unchanged. Otherwise the string is
    /// resolved through the binder from the options, which is null unless the caller set one.
    /// </summary>
    public static Type GetType(XmlSerializationInfo info, XElement element, Type defaultType)
    {
        XAttribute attribute = element.Attributes().FirstOrDefault(x => x.Name == TypeAttributeName);
        string typeString = attribute?.Value;
        if (string.IsNullOrEmpty(typeString))
        {
            return defaultType;
        }

        var binder = info.Options.SerializationBinder;
        return SerializationHelper.StringToType(typeString, defaultType, binder);
    }

    public static void SetType(XmlSerializationInfo info, XElement element, Type type)
    {
        var binder = info.Options.SerializationBinder;
        string typeString = SerializationHelper.TypeToString(type, binder);
        element.Add(new XAttribute(TypeAttributeName, typeString));
    }

    /// <summary>
    /// Writes the Type attribute only when the reader could not infer the type. A null default is
    /// treated as object, and an object default always writes the attribute. For example, with
    /// defaultType int and type int, nothing is written. The same holds when type equals the type
    /// returned by GetNonNullableBaseType for the default.
    /// </summary>
    public static void SetType(XmlSerializationInfo info, XElement element, Type type, Type defaultType)
    {
        if (defaultType is null) defaultType = typeof(object);

        //如果只有一个类型，则能确定该类型，此时能够也应该避免写入类型。
        if (defaultType != typeof(object))
        {
            if (type == defaultType || type == defaultType.GetNonNullableBaseType()) return;
        }

        SetType(info, element, type);
    }


    /// <summary>
    /// Only direct children named Item are read, in document order. Each child's converter comes
    /// from its Type attribute, or from TItem when the attribute is absent. An item whose type has
    /// no converter throws, because exceptionIfNoSupport is true.
    /// </summary>
    public static List<TItem> ReadCollection<TItem>(XmlSerializationInfo info)
    {
        List<TItem> list = new List<TItem>();

        var members = info.Element.Elements().Where(x => x.Name == ItemElementName);
        foreach (XElement member in members)
        {
            var converter = TextConverterFactory.GetConverter(GetType(info, member, typeof(TItem)), exceptionIfNoSupport: true);
            // The child info shares the parent's options and container but points at this Item
            // element.
            XmlSerializationInfo memberSerializationInfo = new XmlSerializationInfo(info, member);

            var item = converter.FromXml(memberSerializationInfo);
            list.Add((TItem)item);
        }

        return list;
    }

    /// <summary>
    /// Writes one Item element per value, appended in enumeration order so that ReadCollection
    /// returns the items in the same order.
    /// </summary>
    public static void WriteCollection<TItem>(XmlSerializationInfo info, IEnumerable<TItem> collection)
    {
        foreach (var item in collection)
        {
            XElement member = new XElement(ItemElementName);
            info.Element.Add(member);

            // Equals with null works for any TItem, including value types. For a value type the
            // check is always false, so such items always go through the converter.
            if (Equals(item, null))
            {
                SetNull(member);
            }
            else
            {
                Type itemType = item.GetType();

                // Passing typeof(TItem) as the default lets the Type attribute be left out for
                // items of exactly the declared type. Derived items keep the attribute so the
                // reader can rebuild them.
                XmlSerializationHelper.SetType(info, member, itemType, typeof(TItem));

                var converter = TextConverterFactory.GetConverter(itemType, true);
                XmlSerializationInfo memberSerializationInfo = new XmlSerializationInfo(info, member);
                converter.ToXml(memberSerializationInfo, item);
            }
        }
    }


    /// <summary>
    /// An Item that lacks either a Key or a Value child is skipped without error, so the result can
    /// hold fewer pairs than there are Item elements.
    /// </summary>
    public static List<KeyValuePair<TKey, TValue>> ReadKeyValuePairs<TKey, TValue>(XmlSerializationInfo info)
    {
        List<KeyValuePair<TKey, TValue>> list = new List<KeyValuePair<TKey, TValue>>();

        var members = info.Element.Elements().Where(x => x.Name == ItemElementName);
        foreach (XElement member in members)
        {
            var keyElement = member.Elements().FirstOrDefault(x => x.Name == KeyElementName);
            if (keyElement != null)
            {
                var valueElement = member.Elements().FirstOrDefault(x => x.Name == ValueElementName);
                if (valueElement != null)
                {
                    // The key and the value each get their own converter, chosen from their own
                    // Type attribute or from TKey and TValue. The converter variable is reused for
                    // the value after the key has been read.
                    var converter = TextConverterFactory.GetConverter(GetType(info, keyElement, typeof(TKey)), exceptionIfNoSupport: true);
                    XmlSerializationInfo serializationInfo = new XmlSerializationInfo(info, keyElement);
                    var key = converter.FromXml(serializationInfo);

                    converter = TextConverterFactory.GetConverter(GetType(info, valueElement, typeof(TValue)), exceptionIfNoSupport: true);
                    serializationInfo = new XmlSerializationInfo(info, valueElement);
                    var value = converter.FromXml(serializationInfo);

                    list.Add(new KeyValuePair<TKey, TValue>((TKey)key, (TValue)value));
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Both Key and Value elements are always created, even for nulls, so ReadKeyValuePairs never
    /// skips a pair written here.
    /// </summary>
    public static void WriteKeyValuePairs<TKey, TValue>(XmlSerializationInfo info, IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairs)
    {
        foreach (var keyValuePair in keyValuePairs)
        {
            XElement member = new XElement(ItemElementName);
            info.Element.Add(member);

            XElement keyElement = new XElement(KeyElementName);
            member.Add(keyElement);
            XElement valueElement = new XElement(ValueElementName);
            member.Add(valueElement);

            if (Equals(keyValuePair.Key, null))
            {
                SetNull(keyElement);
            }
            else
            {
                Type keyType = keyValuePair.Key.GetType();

                XmlSerializationHelper.SetType(info, keyElement, keyType, typeof(TKey));

                var converter = TextConverterFactory.GetConverter(keyType, true);
                XmlSerializationInfo serializationInfo = new XmlSerializationInfo(info, keyElement);
                converter.ToXml(serializationInfo, keyValuePair.Key);
            }

            // A null value is marked on the Value element alone, and the key is still written
            // normally.
            if (Equals(keyValuePair.Value, null))
            {
                SetNull(valueElement);
            }
            else
            {
                Type valueType = keyValuePair.Value.GetType();

                XmlSerializationHelper.SetType(info, valueElement, valueType, typeof(TValue));

                var converter = TextConverterFactory.GetConverter(valueType, true);
                XmlSerializationInfo serializationInfo = new XmlSerializationInfo(info, valueElement);
                converter.ToXml(serializationInfo, keyValuePair.Value);
            }
        }
    }
}
