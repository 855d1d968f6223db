/*
 * Reads and writes the XML layout shared by the XML converters. Each value is an element that may
 * carry Id, RefId, IsNull and Type attributes. Collections are written as Item children, and
 * dictionaries as Item children that each hold a Key element and a Value element. Type names pass
 * through SerializationHelper using the binder from the options. Each child is converted by the
 * converter that TextConverterFactory returns for its type, and that converter gets a child
 * XmlSerializationInfo built from the parent info and the child element. The read methods and the
 * write methods must use the same element names to round-trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Weldevik.Diagnostics;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Xml
{
	/// <summary>
	/// 表示XML序列化帮助器。
	/// </summary>
	internal static class XmlSerializationHelper
	{
		#region Constant

		/// <summary>
		/// Only the root name is internal, because XmlSerializer uses it for the document element;
		/// the rest describe item layout inside this helper.
		/// </summary>
		internal const string RootElementName = "Root";
		private const string ItemElementName = "Item";
		private const string KeyElementName = "Key";
		private const string ValueElementName = "Value";
		private const string IdAttributeName = "Id";
		private const string RefIdAttributeName = "RefId";
		private const string IsNullAttributeName = "IsNull";
		private const string TypeAttributeName = "Type";

		#endregion

		#region ID and ReferenceID

		/// <summary>
		/// 取得XAttribute“Id”的值。
		/// </summary>
		/// <param name="element">传入的XElement。</param>
		/// <returns>XAttribute的值。</returns>
		public static int? GetId( this XElement element )
		{
			// Attributes are matched by comparing the XName with the constant string. The result
			// is null when the attribute is missing, is not an invariant-culture integer, or
			// overflows int: Id="12" gives 12, while Id="x" or Id="99999999999" gives null.
			XAttribute attribute = element.Attributes().FirstOrDefault( x => x.Name == IdAttributeName );
			int id;

			if ( attribute != null && int.TryParse( attribute.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out id ) ) {
				return id;
			}

			return null;
		}

		/// <summary>
		/// 设置XAttribute“Id”的值。
		/// </summary>
		/// <param name="element">传入的XElement。</param>
		/// <param name="id">XAttribute的值。</param>
		public static void SetId( XElement element, int id )
		{
			// Add throws if the element already has an Id attribute, so call this at most once per
			// element; "D" with the invariant culture writes -5 as "-5".
			element.Add( new XAttribute( IdAttributeName, id.ToString( "D", System.Globalization.CultureInfo.InvariantCulture ) ) );
		}

		/// <summary>
		/// 取得XAttribute“RefId”的值。
		/// </summary>
		/// <param name="element">传入的XElement。</param>
		/// <returns>XAttribute的值。</returns>
		public static int? GetRefId( this XElement element )
		{
			// Parsed like Id: a missing, non-numeric or out-of-range RefId all yield null.
			XAttribute attribute = element.Attributes().FirstOrDefault( x => x.Name == RefIdAttributeName );
			int id;

			if ( attribute != null && int.TryParse( attribute.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out id ) ) {
				return id;
			}

			return null;
		}

		/// <summary>
		/// 设置XAttribute“RefId”的值。
		/// </summary>
		/// <param name="element">传入的XElement。</param>
		/// <param name="id">XAttribute的值。</param>
		public static void SetRefId( XElement element, int id )
		{
			element.Add( new XAttribute( RefIdAttributeName, id.ToString( "D", System.Globalization.CultureInfo.InvariantCulture ) ) );
		}

		#endregion

		#region IsNull

		/// <summary>
		/// 取得XAttribute“IsNull”的值。
		/// </summary>
		/// <param name="element">传入的XElement。</param>
		/// <returns>XAttribute的值。</returns>
		public static bool IsNull( XElement element )
		{
			// The value must equal bool.TrueString exactly ("True"), so an attribute value of
			// "true" or "1" is not treated as null.
			return element.Attributes().Any( x => x.Name == IsNullAttributeName && x.Value == bool.TrueString );
		}

		/// <summary>
		/// 设置XAttribute“IsNull”的值。
		/// </summary>
		/// <param name="element">传入的XElement。</param>
		public static void SetNull( this XElement element )
		{
			// Writes bool.TrueString so that IsNull recognises the element; like SetId, this must
			// not run twice on the same element.
			element.Add( new XAttribute( IsNullAttributeName, bool.TrueString ) );
		}

		#endregion

		#region Type

		/// <summary>
		/// 取得XAttribute“Type”的值。
		/// </summary>
		/// <param name="info">XML序列化使用的BaseSerializationInfo类型信息实例。</param>
		/// <param name="element">传入的XElement。</param>
		/// <param name="defaultType">当XAttribute“Type”不存在或值为空白时使用的默认类型值。</param>
		/// <returns>XAttribute的值。</returns>
		public static Type GetType( XmlSerializationInfo info, XElement element, Type defaultType = null )
		{
			// The null-conditional makes a missing attribute and an empty attribute both take the
			// defaultType path.
			string value = element.Attributes().FirstOrDefault( x => x.Name == TypeAttributeName )?.Value;

			if ( string.IsNullOrEmpty( value ) ) {
				return defaultType;
			}

			// Non-empty text is resolved through the options' binder, with defaultType also handed
			// to the lookup.
			return SerializationHelper.StringToType( value, defaultType, info.Options.SerializationBinder );
		}

		/// <summary>
		/// A null type writes nothing. SetAttributeValue replaces any existing Type attribute
		/// rather than throwing, and an empty name from the binder leaves the element without one.
		/// </summary>
		public static void SetType( XmlSerializationInfo info, XElement element, Type type )
		{
			if ( type != null ) {
				// 获取类型名字绑定器
				System.Runtime.Serialization.SerializationBinder binder = info.Options.SerializationBinder;

				// 将类型通过类型名字绑定器转换为字符串
				string value = SerializationHelper.TypeToString( type, binder );

				if ( !string.IsNullOrEmpty( value ) ) {
					element.SetAttributeValue( TypeAttributeName, value );
				}
			}
		}

		/// <summary>
		/// Writes Type only when the reader could not recover it from the declared type, which
		/// keeps output smaller for the common case.
		/// </summary>
		public static void SetType( XmlSerializationInfo info, XElement element, Type type, Type defaultType )
		{
			// A missing declared type is treated as object.
			if ( defaultType == null ) {
				defaultType = typeof( object );
			}

			// When the declared type is object the attribute is always written, because GetType
			// would otherwise fall back to object on read. For example, a List<object> item "a"
			// gets a Type attribute, while a List<string> item "a" does not.
			if ( defaultType != typeof( object ) ) {
				if ( type == defaultType ) {
					return;
				}

				// Also skips the attribute when the runtime type equals what
				// GetNonNullableBaseType returns for the declared type.
				if ( type == defaultType.GetNonNullableBaseType() ) {
					return;
				}
			}

			SetType( info, element, type );
		}

		#endregion

		/// <summary>
		/// Reads Item children in document order and ignores children with any other name.
		/// </summary>
		public static List<TItem> ReadCollection<TItem>( XmlSerializationInfo info )
		{
			var result = new List<TItem>();

			IEnumerable<XElement> itemElements = info.Element.Elements().Where( x => x.Name == ItemElementName );

			foreach ( XElement itemElement in itemElements ) {
				// Without a Type attribute, TItem is used. An Item written as null carries only
				// IsNull, so it also resolves to TItem and goes to the converter.
				Type itemType = GetType( info, itemElement, typeof( TItem ) );

				// Items whose type resolves to null are skipped, so the list can be shorter than
				// the number of Item elements.
				if ( itemType != null ) {
					ITextConverter itemConverter = TextConverterFactory.GetConverter( itemType, true );
					XmlSerializationInfo itemInfo = new XmlSerializationInfo( info, itemElement );
					// With no converter the item becomes default(TItem), which is null for
					// reference types and 0 for int.
					object item = itemConverter != null ? itemConverter.FromXml( itemInfo ) : default( TItem );

					result.Add( (TItem)item );
				}
			}

			return result;
		}

		/// <summary>
		/// The collection must not be null. Each Item is attached to the parent before it is
		/// filled, so item order matches enumeration order.
		/// </summary>
		public static void WriteCollection<TItem>( XmlSerializationInfo info, IEnumerable<TItem> collection )
		{
			foreach ( TItem item in collection )
			{
				XElement itemElement = new XElement( ItemElementName );
				info.Element.Add( itemElement );

				// The static object.Equals handles boxed values; for a non-nullable value type
				// this is never true.
				if ( Equals( item, null ) ) {
					SetNull( itemElement );
				} else {
					Type itemType = item.GetType();
					SetType( info, itemElement, itemType, typeof( TItem ) );

					ITextConverter itemConverter = TextConverterFactory.GetConverter( itemType, true );

					// Without a converter the Item keeps only its Type attribute and has no
					// content.
					if ( itemConverter != null ) {
						XmlSerializationInfo itemInfo = new XmlSerializationInfo( info, itemElement );
						itemConverter.ToXml( itemInfo, item );
					}
				}
			}
		}

		/// <summary>
		/// Only Items that have both a Key child and a Value child produce a pair, and the first of
		/// each is used.
		/// </summary>
		public static List<KeyValuePair<TKey,TValue>> ReadKeyValuePairs<TKey, TValue>( XmlSerializationInfo info )
		{
			var result = new List<KeyValuePair<TKey,TValue>>();

			IEnumerable<XElement> itemElements = info.Element.Elements().Where( x => x.Name == ItemElementName );

			foreach ( XElement itemElement in itemElements ) {
				XElement keyElement = itemElement.Elements().FirstOrDefault( x => x.Name == KeyElementName );

				if ( keyElement != null ) {
					XElement valueElement = itemElement.Elements().FirstOrDefault( x => x.Name == ValueElementName );

					if ( valueElement != null ) {
						// Key and Value fall back to TKey and TValue when they have no Type
						// attribute, as collection items do.
						Type keyType = GetType( info, keyElement, typeof( TKey ) );

						if ( keyType != null ) {
							ITextConverter keyConverter = TextConverterFactory.GetConverter( keyType, true );
							XmlSerializationInfo keyInfo = new XmlSerializationInfo( info, keyElement );
							object key = keyConverter.FromXml( keyInfo );
							Type valueType = GetType( info, valueElement, typeof( TValue ) );

							if ( valueType != null ) {
								ITextConverter valueConverter = TextConverterFactory.GetConverter( valueType, true );
								XmlSerializationInfo valueInfo = new XmlSerializationInfo( info, valueElement );
								object value = valueConverter.FromXml( valueInfo );

								// A pair is added only when both the key type and the value type
								// resolve to non-null.
								result.Add( new KeyValuePair<TKey, TValue>( (TKey)key, (TValue)value ) );
							}
						}
					}
				}
			}

			return result;
		}

		public static void WriteKeyValuePairs<TKey, TValue>( XmlSerializationInfo info, IEnumerable<KeyValuePair<TKey,TValue>> keyValuePairs )
		{
			// A null sequence writes no Item elements at all.
			if ( keyValuePairs == null ) {
				return;
			}

			foreach ( KeyValuePair<TKey, TValue> keyValue in keyValuePairs )
			{
				// Item, Key and Value are created before any content, so every pair has the same
				// element shape even when the key or value is null.
				XElement itemElement = new XElement( ItemElementName );
				info.Element.Add( itemElement );

				XElement keyElement = new XElement( KeyElementName );
				itemElement.Add( keyElement );

				XElement valueElement = new XElement( ValueElementName );
				itemElement.Add( valueElement );


				if ( Equals( keyValue.Key, null ) ) {
					SetNull( keyElement );
				} else {
					Type keyType = keyValue.Key.GetType();
					SetType( info, keyElement, keyType, typeof( TKey ) );

					ITextConverter keyConverter = TextConverterFactory.GetConverter( keyType, true );
					XmlSerializationInfo keyInfo = new XmlSerializationInfo( info, keyElement );

					if ( keyConverter != null ) {
						keyConverter.ToXml( keyInfo, keyValue.Key );
					}
				}

				if ( Equals( keyValue.Value, null ) ) {
					SetNull( valueElement );
				} else {
					Type valueType = keyValue.Value.GetType();
					SetType( info, valueElement, valueType, typeof( TValue ) );

					ITextConverter valueConverter = TextConverterFactory.GetConverter( valueType, true );
					XmlSerializationInfo valueInfo = new XmlSerializationInfo( info, valueElement );

					// The continue only skips the value conversion, because it is the last step of
					// the loop; the Item, Key and Value elements stay in the output.
					if ( valueConverter == null ) {
						continue;
					}

					valueConverter.ToXml( valueInfo, keyValue.Value );
				}
			}
		}
	}
}
