/*
 * Per-member serialization settings, read once in the constructor from DataMemberAttribute and
 * DataFormatAttribute and looked up with inherit set to true. Each setting takes a fixed default
 * when its attribute is absent. The text converter for the member's type is only resolved the
 * first time TextConverter is read, and then cached.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Weldevik.Metadata;

namespace Weldevik.Serialization.Utils
{
    internal class SerializationMetaMember : MetaMember<SerializationMetaModel, SerializationMetaType, SerializationMetaMember>
    {
        private readonly string _name;
        private readonly int _order;
        private readonly bool _omitIfNull;
        private readonly DateTimeKind _dateTimeKind;
        private readonly DataEnumFormat _dataEnumFormat;
        private readonly Lazy<ITextConverter> _textConverter;

        public SerializationMetaMember(SerializationMetaType metaType, MemberInfo memberInfo) : base(metaType, memberInfo)
        {
            DataMemberAttribute memberAttribute = memberInfo.GetCustomAttribute<DataMemberAttribute>(inherit: true);
            DataFormatAttribute dataFormatAttribute = memberInfo.GetCustomAttribute<DataFormatAttribute>(inherit: true);

            // With no attribute, or an attribute without a Name, the base MemberName is used.
            _name = memberAttribute?.Name ?? MemberName;
            // -1 marks a member without DataMemberAttribute.
            _order = memberAttribute?.Order ?? -1;
            // OmitIfNull, DateTimeKind and the enum format fall back to false, Unspecified and
            // Number, the same values SerializationHelper uses.
            _omitIfNull = dataFormatAttribute?.OmitIfNull ?? false;
            _dateTimeKind = dataFormatAttribute?.DateTimeKind ?? DateTimeKind.Unspecified;
            _dataEnumFormat = dataFormatAttribute?.EnumFormat ?? DataEnumFormat.Number;
            // Because the lookup is lazy, any failure from the factory surfaces on the first
            // TextConverter read, not when the member is built.
            _textConverter = new Lazy<ITextConverter>(() => TextConverterFactory.GetConverter(MemberType, throwExceptionIfNotFound: true));
        }

        public string Name
        {
            get { return _name; }
        }

        public int Order
        {
            get { return _order; }
        }

        public bool OmitIfNull
        {
            get { return _omitIfNull; }
        }

        public DateTimeKind DateTimeKind
        {
            get { return _dateTimeKind; }
        }

        public DataEnumFormat DataEnumFormat
        {
            get { return _dataEnumFormat; }
        }

        public ITextConverter TextConverter
        {
            get { return _textConverter.Value; }
        }
    }
}
