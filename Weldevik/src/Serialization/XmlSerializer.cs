/*
 * Serializes objects to and from XML text with a single Root element. Write builds an XDocument
 * and hands the value to the converter for its runtime type. Read loads the document and converts
 * the Root element with the converter for the requested type. The stream and string entry points
 * inherited from TextSerializer both end up in ReadCore or WriteCore here, using the options'
 * encoding or else UTF-8.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Weldevik.Diagnostics;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization;
public class XmlSerializer : TextSerializer
{
    private readonly XmlSerializationOptions _options;

    private static XmlSerializationOptions CreateCompactOptions()
    {
        return new XmlSerializationOptions
        {
            Indent = false,
            IndentChars = string.Empty,
            NewLineChars = string.Empty,
            NewLineOnAttributes = false
        };
    }

    private static XmlSerializationOptions CreatePrintableOptions()
    {
        return new XmlSerializationOptions
        {
            Indent = true,
            IndentChars = "  ",
            NewLineChars = "\r\n",
            NewLineOnAttributes = false
        };
    }

    /// <summary>
    /// With no options the serializer uses the printable options with indentation, and the base
    /// class falls back to UTF-8 because the encoding passed is null.
    /// </summary>
    public XmlSerializer() : this(null) { }

    public XmlSerializer(XmlSerializationOptions options) : base(options?.Encoding)
    {
        // The encoding goes to the base constructor, and the options themselves are kept here for
        // the writer settings and for each XmlSerializationInfo.
        _options = options ?? CreatePrintableOptions();
    }

    protected override object ReadCore(Type type, TextReader textReader)
    {
        XmlReaderSettings settings = new XmlReaderSettings();
        // With character checking off, the reader does not reject characters that are not valid in
        // XML. This matches the writer settings, which also turn the check off.
        settings.CheckCharacters = false;

        using (XmlReader reader = XmlReader.Create(textReader, settings))
        {
            XDocument document = XDocument.Load(reader);
            // Only the first Root element of the document is converted.
            return Read(document, XmlSerializationHelper.RootElementName, type);
        }
    }

    protected override void WriteCore(Type type, TextWriter textWriter, object instance)
    {
        using (XmlWriter writer = XmlWriter.Create(textWriter, CreateXmlWriterSettingsForWrite()))
        {
            XDocument document = new XDocument();
            Write(document, XmlSerializationHelper.RootElementName, instance);
            document.Save(writer);
        }
    }

    /// <summary>
    /// Returns null when the document has no element with the given name or when that element is
    /// marked IsNull. Otherwise the converter is chosen from the requested type, not from any Type
    /// attribute on the element.
    /// </summary>
    private object Read(XContainer document, string nodeName, Type type)
    {
        XElement element = document.Elements(nodeName).FirstOrDefault();
        if (element == null) return null;
        if (XmlSerializationHelper.IsNull(element)) return null;

        var converter = TextConverterFactory.GetConverter(type, exceptionIfNoSupport: true);
        var info = new XmlSerializationInfo(_options, element);
        return converter.FromXml(info);
    }

    private void Write(XContainer document, string nodeName, object value)
    {
        XElement element = new XElement(nodeName);
        document.Add(element);
        // A null value still produces the Root element, marked IsNull, so Read gives back null and
        // not a missing element.
        if (Equals(value, null))
        {
            XmlSerializationHelper.SetNull(element);
        }
        else
        {
            // The converter comes from the runtime type of the value, so a derived instance is
            // written by its own converter.
            var converter = TextConverterFactory.GetConverter(value.GetType(), exceptionIfNoSupport: true);
            var info = new XmlSerializationInfo(_options, element);
            converter.ToXml(info, value);
        }
    }

    private XmlWriterSettings CreateXmlWriterSettingsForWrite()
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = _options.Indent;
        settings.IndentChars = _options.IndentChars;
        settings.NewLineChars = _options.NewLineChars;
        settings.NewLineOnAttributes = _options.NewLineOnAttributes;
        // The XML declaration is left out, so the output begins directly with the Root element.
        settings.OmitXmlDeclaration = true;
        settings.CheckCharacters = false;
        return settings;
    }
}
