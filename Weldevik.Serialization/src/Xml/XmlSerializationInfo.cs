/*
 * Bundles the options, the shared object container, the current XML element and, if set, the
 * member being handled. The copying constructors keep the options and the container, so every
 * derived info shares one container, and they replace the element.
 */
using System.Xml.Linq;
using Weldevik.Serialization.Metadata;

namespace Weldevik.Serialization.Xml;

internal class XmlSerializationInfo
{
	private readonly XmlSerializationOptions			_options;
	private readonly XmlSerializationObjectContainer	_container;
	private readonly XElement							_element;
	private readonly SerializationMetaMember			_metaMember;

	/// <summary>
	/// Starts a new graph with a fresh container and no member, so Member is null until a derived
	/// info sets it.
	/// </summary>
	public XmlSerializationInfo(XmlSerializationOptions options, XElement element)
	{
		_options =		options;
		_container =	new XmlSerializationObjectContainer();
		_element =		element;
	}

	/// <summary>
	/// This form keeps the source's member rather than clearing it.
	/// </summary>
	public XmlSerializationInfo(XmlSerializationInfo serializationInfo, XElement element) : this(serializationInfo)
	{
		_element = element;
	}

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

	public XmlSerializationOptions Options => _options;

	public XmlSerializationObjectContainer Container => _container;

	public SerializationMetaMember Member => _metaMember;

	public XElement Element => _element;
}
