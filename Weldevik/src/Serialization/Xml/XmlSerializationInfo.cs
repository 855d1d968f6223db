/*
 * Carries the context for converting one XML element: the options, the current element, an
 * optional member description, and an object container. The public root constructor makes a new
 * container. Child infos built from a parent copy the options, container and member through the
 * private copy constructor and then replace the element. Every info derived from one root
 * therefore shares a single container across the whole document tree.
 */
using System.Xml.Linq;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Xml;
internal class XmlSerializationInfo
{
    private readonly XmlSerializationOptions _options;
    private readonly XmlSerializationObjectContainer _container;
    private readonly XElement _element;
    private readonly SerializationMetaMember _metaMember;

    /// <summary>
    /// Each root info gets its own container, so containers are not shared between separate Read or
    /// Write calls.
    /// </summary>
    public XmlSerializationInfo(XmlSerializationOptions options, XElement element)
    {
        _options = options;
        _container = new XmlSerializationObjectContainer();
        _element = element;
    }

    /// <summary>
    /// The private constructor copies every field first, and then only the element is replaced. A
    /// child made this way also inherits the parent's member.
    /// </summary>
    public XmlSerializationInfo(XmlSerializationInfo serializationInfo, XElement element) : this(serializationInfo)
    {
        _element = element;
    }

    /// <summary>
    /// Builds on the child constructor, so options and container are shared and both the element
    /// and the member are replaced.
    /// </summary>
    public XmlSerializationInfo(XmlSerializationInfo serializationInfo, XElement element, SerializationMetaMember metaMember) : this(serializationInfo, element)
    {
        _metaMember = metaMember;
    }

    private XmlSerializationInfo(XmlSerializationInfo info)
    {
        _options = info._options;
        _container = info._container;
        _element = info._element;
        _metaMember = info._metaMember;
    }

    public XmlSerializationOptions Options
    {
        get { return _options; }
    }

    public XmlSerializationObjectContainer Container
    {
        get { return _container; }
    }

    public SerializationMetaMember Member
    {
        get { return _metaMember; }
    }

    public XElement Element
    {
        get { return _element; }
    }
}
