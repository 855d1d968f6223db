/*
 * Serializes objects to and from XML text held under a single root element. Writing builds an
 * XDocument and adds the root element. A null value is marked IsNull; otherwise a Type attribute
 * is added when it is needed, and a converter from TextConverterFactory for the runtime type
 * writes the content. The document is then saved through an XmlWriter configured from the options.
 * Reading loads the document and takes the root element. It returns null for a missing or IsNull
 * root, and otherwise resolves the type from the Type attribute, falling back to the requested
 * type, and lets that type's converter build the object.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Weldevik.Diagnostics;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization
{
	/// <summary>
	/// 表示以XML格式序列化的（反序列化的）外观。
	/// </summary>
	public class XmlSerializer : TextSerializer
	{
		/// <summary>
		/// When no options are given this holds printable options, and the base receives a null
		/// encoding.
		/// </summary>
		private readonly XmlSerializationOptions _options;

		/// <summary>
		/// Initializes an instance of <see cref="XmlSerializer"/> class.
		/// </summary>
		public XmlSerializer()
			: this( null )
		{
		}

		/// <summary>
		/// Initializes an instance of <see cref="XmlSerializer"/> class.
		/// </summary>
		/// <param name="options">The XML serialization options.</param>
		public XmlSerializer( XmlSerializationOptions options )
			: base( (options != null) ? options.Encoding : null )
		{
			_options = options ?? XmlSerializationOptions.CreatePrintableOptions();
		}

		/// <summary>
		/// 读取具备类型的数据类的序列化对象。
		/// </summary>
		/// <param name="type">要读取的类型。</param>
		/// <param name="textReader">传入的TextReader。</param>
		/// <returns>读取得到的数据类对象。</returns>
		protected override object ReadCore( Type type, TextReader textReader )
		{
			TextReader innerReader = textReader;

			// Turning off character checking lets text containing characters outside the XML
			// character range load instead of throwing.
			var settings = new XmlReaderSettings {
				CheckCharacters = false,
			};

			using ( XmlReader xmlReader = XmlReader.Create( innerReader, settings ) )
			{
				XDocument doc = XDocument.Load( xmlReader );
				return Read( doc, XmlSerializationHelper.RootElementName, type );
			}
		}

		/// <summary>
		/// 将具备类型的序列化对象写入数据类。
		/// </summary>
		/// <param name="type">要序列化的类型。</param>
		/// <param name="textWriter">传出的TextWriter。</param>
		/// <param name="instance">要序列化的对象。</param>
		protected override void WriteCore( Type type, TextWriter textWriter, object instance )
		{
			// Disposing the XmlWriter flushes it into textWriter, which must happen before
			// WriteToString reads the StringWriter.
			using ( XmlWriter xmlWriter = XmlWriter.Create( textWriter, CreateXmlWriterSettingsForWrite() ) )
			{
				XDocument doc = new XDocument();
				Write( doc, XmlSerializationHelper.RootElementName, instance, type );
				doc.Save( xmlWriter );
			}
		}

		private object Read( XContainer document, string nodeName, Type type )
		{
			// Only the first element with this name is read; any others are ignored.
			XElement element = document.Elements( nodeName ).FirstOrDefault();

			if ( element == null ) {
				return null;
			}

			if ( XmlSerializationHelper.IsNull( element ) ) {
				return null;
			}

			var info = new XmlSerializationInfo( _options, element );
			// A Type attribute on the element overrides the requested type, so a value written as
			// a derived type is read back as that type.
			ITextConverter converter = TextConverterFactory.GetConverter( XmlSerializationHelper.GetType( info, element, type ), true );

			if ( converter != null ) {
				return converter.FromXml( info );
			}

			return null;
		}

		private void Write( XContainer document, string nodeName, object value, Type type )
		{
			XElement element = new XElement( nodeName );
			document.Add( element );

			if ( Equals( value, null ) ) {
				XmlSerializationHelper.SetNull( element );
				return;
			}

			var info = new XmlSerializationInfo( _options, element );
			Type runtimeType = value.GetType();
			// The declared type decides whether the Type attribute is needed; the runtime type
			// picks the converter.
			XmlSerializationHelper.SetType( info, element, runtimeType, type );
			ITextConverter converter = TextConverterFactory.GetConverter( runtimeType, true );

			if ( converter != null ) {
				converter.ToXml( info, value );
			}
		}

		private XmlWriterSettings CreateXmlWriterSettingsForWrite()
		{
			// Null indent or newline strings fall back to two spaces and "\r\n". The XML
			// declaration is omitted, so output starts directly with the root element.
			return new XmlWriterSettings {
				Indent = _options.Indent,
				IndentChars = _options.IndentChars ?? "  ",
				NewLineChars = _options.NewLineChars ?? "\r\n",
				// Line breaks inside values are written as entities, so compact output keeps them.
				NewLineHandling = NewLineHandling.Entitize,
				NewLineOnAttributes = _options.NewLineOnAttributes,
				OmitXmlDeclaration = true,
				CheckCharacters = false
			};
		}
	}
}
