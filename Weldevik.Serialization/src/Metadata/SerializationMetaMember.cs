/*
 * Describes one serializable field or property. Its written name, sort order, null handling, date
 * kind and enum format are read once from its DataMember and DataFormat attributes. It also
 * carries the text converter for the member's type.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Weldevik.Diagnostics;
using Weldevik.Metadata;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Metadata;

internal class SerializationMetaMember : MetaMember<SerializationMetaModel, SerializationMetaType, SerializationMetaMember> {
	private readonly string                      _name;
	private readonly int                         _order;
	private readonly bool                        _omitIfNull;
	private readonly DateTimeKind                _dateTimeKind;
	private readonly DataEnumFormat              _dataEnumFormat;
	private readonly Lazy<ITextConverter> _textConverter;

	public SerializationMetaMember(
		SerializationMetaType metaType,
		MemberInfo            memberInfo
	) : base(metaType, memberInfo) {
		DataMemberAttribute? dataMemberAttribute = memberInfo.GetCustomAttribute<DataMemberAttribute>(true);
		DataFormatAttribute? dataFormatAttribute = memberInfo.GetCustomAttribute<DataFormatAttribute>(true);

		// DataMemberAttribute.Name is null unless it was set, so the member's own name is used
		// then. Order defaults to -1 both on the attribute and without it, which the meta type's
		// ordering treats as unordered.
		_name           = dataMemberAttribute?.Name ?? MemberName;
		_order          = dataMemberAttribute?.Order ?? -1;
		// Without DataFormat, nulls are written, the date kind is Unspecified and enums are
		// written as numbers.
		_omitIfNull     = dataFormatAttribute?.OmitIfNull ?? false;
		_dateTimeKind   = dataFormatAttribute?.DateTimeKind ?? DateTimeKind.Unspecified;
		_dataEnumFormat = dataFormatAttribute?.EnumFormat ?? DataEnumFormat.Number;

		// The converter is looked up on first use of TextConverter and cached; the default Lazy
		// mode runs the lookup only once, even under concurrent access.
		_textConverter = new Lazy<ITextConverter>(() => TextConverterFactory.GetConverter(MemberType, true));
	}

	public string          Name                                                                          => _name;
	public int             Order                                                                         => _order;
	public bool            OmitIfNull                                                                    => _omitIfNull;
	public DateTimeKind    DateTimeKind                                                                  => _dateTimeKind;
	public DataEnumFormat  DataEnumFormat                                                                => _dataEnumFormat;
	public ITextConverter TextConverter => _textConverter.Value;
}
