/*
 * Turns values into bytes on a stream and back, choosing an encoding from each value's runtime
 * type. Read and Write can frame a value with a type marker from the type reader and writer. They
 * then dispatch through ReadCore and WriteCore, which try, in a fixed order: a registered
 * byte-array converter, DBNull, Nullable, the static table of built-in codecs, Type, MemberInfo,
 * Enumeration, Expression, and finally a special serializer built by reflection for that type.
 * Special serializers and the expression reader and writer receive this instance, so nested values
 * re-enter it and share its stream, options, object container and caches. The data reader and
 * writer are created lazily, so an instance used in one direction never builds the other side.
 */
namespace Weldevik.Serialization.Binary {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Reflection;
  using Weldevik;
  using Weldevik.Conversion;
  using Weldevik.Diagnostics;
  using Weldevik.Internal;
  using Activation = Weldevik.Internal.Activation;
  using Weldevik.IO;
  using Weldevik.Serialization.Binary.Expressions;
  using Weldevik.Serialization.Binary.Special;
  using Weldevik.Serialization.Binary.Types;
  using Weldevik.Serialization.Metadata;

  internal class InternalBinarySerializer {
    /// <summary>
    /// Built-in codecs keyed by exact runtime type, filled once by the static constructor and
    /// shared by every instance. Lookup is by exact type, so a subclass of a registered class, such
    /// as one derived from IPAddress, does not match here and falls through to the later branches.
    /// </summary>
    private static readonly Dictionary<Type, Tuple<ReaderDelegate, WriterDelegate>> _baseTypeSerializers = new();
    private readonly Stream _stream;
    private readonly BinarySerializationOptions _options;
    private readonly ObjectContainer _container;
    /// <summary>
    /// Per-instance cache of reflection-built serializers for types the built-in table does not
    /// cover; each entry is produced by GetSpecialSerializerCore on the first request for its type.
    /// </summary>
    private readonly Dictionary<Type, ISpecialSerializer> _specialTypeSerializers;
    /// <summary>
    /// The data reader and writer both wrap the same _stream; Lazy defers creating either one until
    /// DataReader, DataWriter or a codec first needs it.
    /// </summary>
    private readonly Lazy<BinaryDataReader> _dataReader;
    private readonly Lazy<BinaryDataWriter> _dataWriter;
    /// <summary>
    /// The type reader and writer sit on top of the data reader and writer and use the options'
    /// binder, so forcing one of them also forces the matching data reader or writer.
    /// </summary>
    private readonly Lazy<BinaryTypeReader> _typeReader;
    private readonly Lazy<BinaryTypeWriter> _typeWriter;

    /// <summary>
    /// Register uses Dictionary.Add, so listing the same type twice throws here and makes the type
    /// initializer fail for every later use of the class.
    /// </summary>
    static InternalBinarySerializer() {
      Register<string>(ReadString, WriteString);
      Register<char>(ReadChar, WriteChar);

      Register<bool>(ReadBoolean, WriteBoolean);

      Register<sbyte>(ReadSByte, WriteSByte);
      Register<short>(ReadInt16, WriteInt16);
      // The 32- and 64-bit integers, and the 128-bit ones below, use the packed methods, while 8-
      // and 16-bit values use the fixed-width ones; reader and writer must pick the same form for
      // each type.
      Register<int>(ReadInt32, WriteInt32);
      Register<long>(ReadInt64, WriteInt64);

      Register<byte>(ReadByte, WriteByte);
      Register<ushort>(ReadUInt16, WriteUInt16);
      Register<uint>(ReadUInt32, WriteUInt32);
      Register<ulong>(ReadUInt64, WriteUInt64);
      Register<Int128>(ReadInt128, WriteInt128);
      Register<UInt128>(ReadUInt128, WriteUInt128);

      Register<Half>(ReadHalf, WriteHalf);
      Register<float>(ReadSingle, WriteSingle);
      Register<double>(ReadDouble, WriteDouble);
      Register<decimal>(ReadDecimal, WriteDecimal);

      Register<System.Numerics.BigInteger>(ReadBigInteger, WriteBigInteger);
      Register<System.Numerics.Complex>(ReadComplex, WriteComplex);

      Register<System.IntPtr>(ReadIntPtr, WriteIntPtr);
      Register<System.UIntPtr>(ReadUIntPtr, WriteUIntPtr);

      Register<TimeSpan>(ReadTimeSpan, WriteTimeSpan);
      Register<DateTime>(ReadDateTime, WriteDateTime);
      Register<DateTimeOffset>(ReadDateTimeOffset, WriteDateTimeOffset);
      Register<DateOnly>(ReadDateOnly, WriteDateOnly);
      Register<TimeOnly>(ReadTimeOnly, WriteTimeOnly);

      Register<Guid>(ReadGuid, WriteGuid);
      Register<System.Text.Rune>(ReadRune, WriteRune);

      Register<Version>(ReadVersion, WriteVersion);
      Register<System.Net.IPAddress>(ReadIPAddress, WriteIPAddress);
      Register<System.Net.NetworkInformation.PhysicalAddress>(ReadPhysicalAddress, WritePhysicalAddress);

      Register<System.Text.StringBuilder>(ReadStringBuilder, WriteStringBuilder);
      Register<Uri>(ReadUri, WriteUri);
      Register<TimeZoneInfo>(ReadTimeZoneInfo, WriteTimeZoneInfo);

      // byte[] and char[] are matched in this table before GetSpecialSerializerCore could treat
      // them as general arrays, so they keep their dedicated encodings.
      Register<byte[]>(ReadByteArray, WriteByteArray);
      Register<char[]>(ReadCharArray, WriteCharArray);
    }

    public InternalBinarySerializer(Stream stream, BinarySerializationOptions options) {
      _stream = stream;
      // A null options argument falls back to a fresh default options instance, so _options is
      // never null afterwards.
      _options= options ?? new BinarySerializationOptions();
      _container = new ObjectContainer();
      _specialTypeSerializers = new Dictionary<Type, ISpecialSerializer>();
      _dataReader = new Lazy<BinaryDataReader>(CreateDataReader);
      _dataWriter= new Lazy<BinaryDataWriter>(CreateDataWriter);
      _typeReader = new Lazy<BinaryTypeReader>(() => new BinaryTypeReader(_dataReader.Value, _options.SerializationBinder));
      _typeWriter= new Lazy<BinaryTypeWriter>(() => new BinaryTypeWriter(_dataWriter.Value, _options.SerializationBinder));
    }

    public ObjectContainer Container {
      get { return _container; }
    }

    public BinaryDataReader DataReader {
      get { return _dataReader.Value; }
    }

    public BinaryDataWriter DataWriter {
      get { return _dataWriter.Value; }
    }

    public object? Read(Type? expectedType) {
      return Read(expectedType, true);
    }

    /// <summary>
    /// With encodeTypeInfo false, no type marker is read, so expectedType must name the exact
    /// stored type and must not be null. Otherwise the stored type decides the decoding. A null
    /// stored type means a null was written, which gives null when no type is expected, or the
    /// expected type's default (for example 0 for int). When the stored and expected types differ,
    /// the value goes through Converter.TryConvert; if that fails, the value is returned
    /// unconverted.
    /// </summary>
    public object? Read(Type? expectedType, bool encodeTypeInfo) {
      if (!encodeTypeInfo) {
        return ReadCore(expectedType!);
      }

      var valueType = ReadType();
      if (valueType == null) {
        return (expectedType == null) ? null : expectedType.GetDefaultValue();
      }

      var value = ReadCore(valueType);
      if (expectedType != null && expectedType != valueType) {
        if (Converter.TryConvert(expectedType, valueType, value, out var convertedValue)) {
          return convertedValue;
        }
      }

      return value;
    }

    /// <summary>
    /// The type marker, which is null for a null value, precedes the payload, and WriteCore writes
    /// nothing for null, so a null takes up only its marker. With encodeTypeInfo false, a null
    /// writes no bytes at all, and the reader must know it from context.
    /// </summary>
    public void Write(object? value, bool encodeTypeInfo) {
      if (!encodeTypeInfo) {
        WriteCore(value);
        return;
      }

      WriteType(value?.GetType());
      WriteCore(value);
    }

    /// <summary>
    /// Decodes a value whose type is already known. The branch order must mirror WriteCore exactly,
    /// because a type is encoded by the first branch that claims it; for example, a type with a
    /// registered byte-array converter goes through the converter even if it also has a built-in
    /// codec.
    /// </summary>
    private object? ReadCore(Type type) {
      var reader = _dataReader.Value;

      var customConverter = SerializationEnvironment.GetByteArrayConverter(type);
      if (customConverter != null) {
        return ReadCustomType(customConverter);
      }

      // DBNull has no payload because WriteCore writes nothing for it; the type marker alone
      // restores the singleton.
      if (type == typeof(DBNull)) {
        return DBNull.Value;
      }

      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)) {
        return ReadNullable(type);
      }

      // Built-in codecs are tried before the reflective branches, which keeps string (an
      // IEnumerable<char>) and byte[] (an array) out of the collection serializers.
      if (_baseTypeSerializers.TryGetValue(type, out var baseTypeSerializer)) {
        return baseTypeSerializer.Item1(reader);
      }

      // Type and MemberInfo values are stored as type references through the type reader and
      // writer, so they pass through the configured binder.
      if (typeof(Type).IsAssignableFrom(type)) {
        return ReadType();
      }

      if (typeof(System.Reflection.MemberInfo).IsAssignableFrom(type)) {
        return ReadMember();
      }

      if (type.IsSubclassOf(typeof(Enumeration))) {
        return ReadEnumeration(type);
      }

      if (typeof(Expression).IsAssignableFrom(type)) {
        return ReadExpression(reader, type);
      }

      // Last resort: enums, arrays, collections, ISerializable types and plain objects. A type
      // none of these fit ends in NotSupportedType.
      var specialSerializer = GetSpecialSerializer(type);
      if (specialSerializer != null) {
        return specialSerializer.Read(this, reader, type);
      }

      throw Exceptions.Serialization_NotSupportedType(type);
    }

    /// <summary>
    /// Writes only the payload. The branch is chosen from the value's runtime type, not from any
    /// declared type, and a null writes nothing.
    /// </summary>
    private void WriteCore(object? value) {
      if (value == null) {
        return;
      }

      var writer = _dataWriter.Value;
      var type = value.GetType();

      var customConverter = SerializationEnvironment.GetByteArrayConverter(type);
      if (customConverter != null) {
        WriteCustomType(customConverter, value);
        return;
      }

      if (type == typeof(DBNull)) {
        return;
      }

      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)) {
        WriteNullable(value);
        return;
      }

      if (_baseTypeSerializers.TryGetValue(type, out var baseTypeSerializer)) {
        baseTypeSerializer.Item2(writer, value);
        return;
      }

      if (typeof(Type).IsAssignableFrom(type)) {
        WriteType((Type)value);
        return;
      }

      if (typeof(System.Reflection.MemberInfo).IsAssignableFrom(type)) {
        WriteMember((System.Reflection.MemberInfo)value);
        return;
      }

      if (type.IsSubclassOf(typeof(Enumeration))) {
        WriteEnumeration(value);
        return;
      }

      if (typeof(Expression).IsAssignableFrom(type)) {
        WriteExpression(writer, (Expression)value);
        return;
      }

      var specialSerializer = GetSpecialSerializer(type);
      if (specialSerializer != null) {
        specialSerializer.Write(this, writer, type, value);
        return;
      }

      throw Exceptions.Serialization_NotSupportedType(type);
    }

    /// <summary>
    /// Wraps a strongly typed pair in untyped delegates. The cast to T in the writer holds because
    /// WriteCore looks codecs up by the value's exact runtime type, which equals T.
    /// </summary>
    private static void Register<T>(Func<BinaryDataReader, T> read, Action<BinaryDataWriter, T> write) {
      ReaderDelegate readerDelegate = (x) => read(x);
      WriterDelegate writerDelegate = (x, xValue)=> write(x, (T)xValue);
      _baseTypeSerializers.Add(typeof(T), new Tuple<ReaderDelegate, WriterDelegate>(readerDelegate, writerDelegate));
    }

    /// <summary>
    /// Looks the type up in this instance's cache and builds the serializer with
    /// GetSpecialSerializerCore on the first request for that type.
    /// </summary>
    private ISpecialSerializer? GetSpecialSerializer(Type type) {
      return _specialTypeSerializers.GetOrAdd(type, GetSpecialSerializerCore);
    }

    /// <summary>
    /// Tests, in order: enum, array, generic then non-generic dictionary, generic then non-generic
    /// enumerable, ISerializable, a metadata model with members, and finally any concrete type.
    /// Dictionaries must come before enumerables because IDictionary&lt;K,V&gt; also implements
    /// IEnumerable&lt;KeyValuePair&lt;K,V&gt;&gt;; reversing them would serialize dictionaries as
    /// sequences of pairs.
    /// </summary>
    private static ISpecialSerializer? GetSpecialSerializerCore(Type type) {
      var typeInfo = type.GetTypeInfo();

      if (type.IsEnum) {
        var underlyingType = type.GetEnumUnderlyingType();
        // The serializer is closed over the enum and its underlying type, for example
        // EnumSerializer<DayOfWeek, int>.
        return (ISpecialSerializer)Activation.CreateInstance(typeof(EnumSerializer<,>).MakeGenericType([type, underlyingType]))!;
      }

      if (type.IsArray) {
        var elementType = type.GetElementType()!;
        return (ISpecialSerializer)Activation.CreateInstance(typeof(ArraySerializer<,>).MakeGenericType([type, elementType]))!;
      }

      // If a type implements IDictionary<,> more than once, only the first interface returned by
      // ImplementedInterfaces is used.
      var dictionaryInterface = typeInfo.ImplementedInterfaces.FirstOrDefault(x => x.GetTypeInfo().IsGenericType && x.GetGenericTypeDefinition() == typeof(IDictionary<,>));
      if (dictionaryInterface != null) {
        var keyType = dictionaryInterface.GenericTypeArguments[0];
        var valueType = dictionaryInterface.GenericTypeArguments[1];
        return (ISpecialSerializer)Activation.CreateInstance(typeof(DictionarySerializer<,,>).MakeGenericType([type, keyType, valueType]))!;
      }

      if (type.ImplementsInterface(typeof(IDictionary))) {
        return (ISpecialSerializer)Activation.CreateInstance(typeof(DictionarySerializer<>).MakeGenericType([type]))!;
      }

      var enumarableInterface = typeInfo.ImplementedInterfaces.FirstOrDefault(x => x.GetTypeInfo().IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>));
      if (enumarableInterface != null) {
        var itemType = enumarableInterface.GenericTypeArguments[0];
        return (ISpecialSerializer)Activation.CreateInstance(typeof(EnumerableSerializer<,>).MakeGenericType([type, itemType]))!;
      }

      if (type.ImplementsInterface(typeof(IEnumerable))) {
        return (ISpecialSerializer)Activation.CreateInstance(typeof(EnumerableSerializer<>).MakeGenericType([type]))!;
      }

      if (type.ImplementsInterface(typeof(System.Runtime.Serialization.ISerializable))) {
        return (ISpecialSerializer)Activation.CreateInstance(typeof(SerializableSerializer<>).MakeGenericType([type]))!;
      }

      // Types that the metadata model describes with at least one member get ObjectSerializer. A
      // model with no members falls through to the concrete-type test below.
      var metaType = SerializationMetaModel.Default.GetMetaType(type);
      if (metaType != null && metaType.Members.Length != 0) {
        return (ISpecialSerializer)Activation.CreateInstance(typeof(ObjectSerializer<>).MakeGenericType([type]))!;
      }

      // Catch-all for concrete classes and structs. Object itself, and abstract types (including
      // interfaces) not caught by an earlier test, get no serializer, which makes ReadCore and
      // WriteCore throw NotSupportedType.
      if (type!= typeof(object) && !type.IsAbstract && !type.IsArray && !type.IsEnum && !type.IsPrimitive) {
        return (ISpecialSerializer)Activation.CreateInstance(typeof(ObjectSerializer<>).MakeGenericType([type]))!;
      }

      return null;
    }

    /// <summary>
    /// Endianness and encoding come from the options, so writer and reader must be configured alike
    /// for the bytes to decode.
    /// </summary>
    private BinaryDataReader CreateDataReader() {
      return new BinaryDataReader(_stream, _options.Endianness, _options.Encoding);
    }

    private BinaryDataWriter CreateDataWriter() {
      return new BinaryDataWriter(_stream, _options.Endianness, _options.Encoding);
    }

    private static string? ReadString(BinaryDataReader reader) {
      return reader.ReadString();
    }

    private static void WriteString(BinaryDataWriter writer, string? value) {
      writer.WriteString(value);
    }

    private static char ReadChar(BinaryDataReader reader) {
      return reader.ReadChar();
    }

    private static void WriteChar(BinaryDataWriter writer, char value) {
      writer.WriteChar(value);
    }

    /// <summary>
    /// Any non-zero byte reads as true, while writing emits only 0 or 1.
    /// </summary>
    private static bool ReadBoolean(BinaryDataReader reader) {
      return reader.ReadByte() != 0;
    }

    private static void WriteBoolean(BinaryDataWriter writer, bool value) {
      writer.WriteByte(value ? (byte)1 : (byte)0);
    }

    private static sbyte ReadSByte(BinaryDataReader reader) {
      return reader.ReadSByte();
    }

    private static void WriteSByte(BinaryDataWriter writer, sbyte value) {
      writer.WriteSByte(value);
    }

    private static short ReadInt16(BinaryDataReader reader) {
      return reader.ReadInt16();
    }

    private static void WriteInt16(BinaryDataWriter writer, short value) {
      writer.WriteInt16(value);
    }

    private static int ReadInt32(BinaryDataReader reader) {
      return reader.ReadPackedInt32();
    }

    private static void WriteInt32(BinaryDataWriter writer, int value) {
      writer.WritePackedInt32(value);
    }

    private static long ReadInt64(BinaryDataReader reader) {
      return reader.ReadPackedInt64();
    }

    private static void WriteInt64(BinaryDataWriter writer, long value) {
      writer.WritePackedInt64(value);
    }

    private static byte ReadByte(BinaryDataReader reader) {
      return reader.ReadByte();
    }

    private static void WriteByte(BinaryDataWriter writer, byte value) {
      writer.WriteByte(value);
    }

    private static ushort ReadUInt16(BinaryDataReader reader) {
      return reader.ReadUInt16();
    }

    private static void WriteUInt16(BinaryDataWriter writer, ushort value) {
      writer.WriteUInt16(value);
    }

    private static uint ReadUInt32(BinaryDataReader reader) {
      return reader.ReadPackedUInt32();
    }

    private static void WriteUInt32(BinaryDataWriter writer, uint value) {
      writer.WritePackedUInt32(value);
    }

    private static ulong ReadUInt64(BinaryDataReader reader) {
      return reader.ReadPackedUInt64();
    }

    private static void WriteUInt64(BinaryDataWriter writer, ulong value) {
      writer.WritePackedUInt64(value);
    }

    private static Int128 ReadInt128(BinaryDataReader reader) {
      return reader.ReadPackedInt128();
    }

    private static void WriteInt128(BinaryDataWriter writer, Int128 value) {
      writer.WritePackedInt128(value);
    }

    private static UInt128 ReadUInt128(BinaryDataReader reader) {
      return reader.ReadPackedUInt128();
    }

    private static void WriteUInt128(BinaryDataWriter writer, UInt128 value) {
      writer.WritePackedUInt128(value);
    }

    private static Half ReadHalf(BinaryDataReader reader) {
      return reader.ReadHalf();
    }

    private static void WriteHalf(BinaryDataWriter writer, Half value) {
      writer.WriteHalf(value);
    }

    private static float ReadSingle(BinaryDataReader reader) {
      return reader.ReadSingle();
    }

    private static void WriteSingle(BinaryDataWriter writer, float value) {
      writer.WriteSingle(value);
    }

    private static double ReadDouble(BinaryDataReader reader) {
      return reader.ReadDouble();
    }

    private static void WriteDouble(BinaryDataWriter writer, double value) {
      writer.WriteDouble(value);
    }

    private static decimal ReadDecimal(BinaryDataReader reader) {
      return reader.ReadDecimal();
    }

    private static void WriteDecimal(BinaryDataWriter writer, decimal value) {
      writer.WriteDecimal(value);
    }

    private static System.Numerics.BigInteger ReadBigInteger(BinaryDataReader reader) {
      return reader.ReadBigInteger();
    }

    private static void WriteBigInteger(BinaryDataWriter writer, System.Numerics.BigInteger value) {
      writer.WriteBigInteger(value);
    }

    private static System.Numerics.Complex ReadComplex(BinaryDataReader reader) {
      return reader.ReadComplex();
    }

    private static void WriteComplex(BinaryDataWriter writer, System.Numerics.Complex value) {
      writer.WriteComplex(value);
    }

    /// <summary>
    /// Pointer-sized values are stored as packed 64-bit numbers. On a 32-bit process, a stored
    /// value outside the 32-bit range makes the IntPtr constructor throw OverflowException.
    /// </summary>
    private static IntPtr ReadIntPtr(BinaryDataReader reader) {
      return new IntPtr(reader.ReadPackedInt64());
    }

    private static void WriteIntPtr(BinaryDataWriter writer, IntPtr value) {
      writer.WritePackedInt64(value.ToInt64());
    }

    private static UIntPtr ReadUIntPtr(BinaryDataReader reader) {
      return new UIntPtr(reader.ReadPackedUInt64());
    }

    private static void WriteUIntPtr(BinaryDataWriter writer, UIntPtr value) {
      writer.WritePackedUInt64(value.ToUInt64());
    }

    private static TimeSpan ReadTimeSpan(BinaryDataReader reader) {
      return reader.ReadTimeSpan();
    }

    private static void WriteTimeSpan(BinaryDataWriter writer, TimeSpan value) {
      writer.WriteTimeSpan(value);
    }

    private static DateTime ReadDateTime(BinaryDataReader reader) {
      return reader.ReadDateTime();
    }

    private static void WriteDateTime(BinaryDataWriter writer, DateTime value) {
      writer.WriteDateTime(value);
    }

    private static DateTimeOffset ReadDateTimeOffset(BinaryDataReader reader) {
      return reader.ReadDateTimeOffset();
    }

    private static void WriteDateTimeOffset(BinaryDataWriter writer, DateTimeOffset value) {
      writer.WriteDateTimeOffset(value);
    }

    private static DateOnly ReadDateOnly(BinaryDataReader reader) {
      return reader.ReadDateOnly();
    }

    private static void WriteDateOnly(BinaryDataWriter writer, DateOnly value) {
      writer.WriteDateOnly(value);
    }

    private static TimeOnly ReadTimeOnly(BinaryDataReader reader) {
      return reader.ReadTimeOnly();
    }

    private static void WriteTimeOnly(BinaryDataWriter writer, TimeOnly value) {
      writer.WriteTimeOnly(value);
    }

    private static Guid ReadGuid(BinaryDataReader reader) {
      return reader.ReadGuid();
    }

    private static void WriteGuid(BinaryDataWriter writer, Guid value) {
      writer.WriteGuid(value);
    }

    private static System.Text.Rune ReadRune(BinaryDataReader reader) {
      return reader.ReadRune();
    }

    private static void WriteRune(BinaryDataWriter writer, System.Text.Rune value) {
      writer.WriteRune(value);
    }

    private static Version ReadVersion(BinaryDataReader reader) {
      return reader.ReadVersion();
    }

    private static void WriteVersion(BinaryDataWriter writer, Version value) {
      writer.WriteVersion(value);
    }

    private static System.Net.IPAddress ReadIPAddress(BinaryDataReader reader) {
      return reader.ReadIPAddress();
    }

    private static void WriteIPAddress(BinaryDataWriter writer, System.Net.IPAddress value) {
      writer.WriteIPAddress(value);
    }

    private static System.Net.NetworkInformation.PhysicalAddress ReadPhysicalAddress(BinaryDataReader reader) {
      return reader.ReadPhysicalAddress();
    }

    private static void WritePhysicalAddress(BinaryDataWriter writer, System.Net.NetworkInformation.PhysicalAddress value) {
      writer.WritePhysicalAddress(value);
    }

    /// <summary>
    /// Only the text is kept; the builder's capacity is not stored, so the rebuilt builder is sized
    /// from its content.
    /// </summary>
    private static System.Text.StringBuilder ReadStringBuilder(BinaryDataReader reader) {
      return new System.Text.StringBuilder(reader.ReadString());
    }

    private static void WriteStringBuilder(BinaryDataWriter writer, System.Text.StringBuilder value) {
      writer.WriteString(value.ToString());
    }

    /// <summary>
    /// A null or unparsable string yields null instead of throwing, and relative URIs round-trip
    /// because RelativeOrAbsolute is accepted.
    /// </summary>
    private static Uri? ReadUri(BinaryDataReader reader) {
      if (!Uri.TryCreate(reader.ReadString(), UriKind.RelativeOrAbsolute, out var value)) {
        return null;
      }

      return value;
    }

    private static void WriteUri(BinaryDataWriter writer, Uri? value) {
      writer.WriteString(value?.ToString());
    }

    /// <summary>
    /// The zone travels as its serialized string and is rebuilt from that string alone, so custom
    /// zones round-trip as well.
    /// </summary>
    private static TimeZoneInfo ReadTimeZoneInfo(BinaryDataReader reader) {
      return TimeZoneInfo.FromSerializedString(reader.ReadString());
    }

    private static void WriteTimeZoneInfo(BinaryDataWriter writer, TimeZoneInfo value) {
      writer.WriteString(value.ToSerializedString());
    }

    private static byte[] ReadByteArray(BinaryDataReader reader) {
      return reader.ReadByteArray();
    }

    private static void WriteByteArray(BinaryDataWriter writer, byte[] value) {
      writer.WriteByteArray(value);
    }

    /// <summary>
    /// A char array shares the string encoding, so its characters are read back through ReadString
    /// and copied out.
    /// </summary>
    private static char[] ReadCharArray(BinaryDataReader reader) {
      return reader.ReadString().ToCharArray();
    }

    private static void WriteCharArray(BinaryDataWriter writer, char[] value) {
      writer.WriteString(new string(value));
    }

    public Type? ReadType() {
      return _typeReader.Value.Read();
    }

    public void WriteType(Type? type) {
      _typeWriter.Value.Write(type);
    }

    /// <summary>
    /// Reads an owner type, then a 32-bit metadata token, and scans every public, non-public,
    /// static and instance member of that type for a matching token. Tokens are positions in module
    /// metadata, so if the owner's module differs between writer and reader, the result can be
    /// another member or null. A null owner type means a null member was written.
    /// </summary>
    public System.Reflection.MemberInfo? ReadMember() {
      var ownerType = ReadType();
      if (ownerType == null) {
        return null;
      }

      // Uses the plain ReadInt32 rather than the packed form, matching WriteInt32 in WriteMember.
      var metadataToken = DataReader.ReadInt32();
      return ownerType.GetMembers(System.Reflection.BindingFlags.NonPublic| System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Static|System.Reflection.BindingFlags.Instance)
        .FirstOrDefault(x => x.MetadataToken == metadataToken);
    }

    public void WriteMember(System.Reflection.MemberInfo? member) {
      if (member == null) {
        WriteType(null);
        return;
      }

      // A member with no declaring type writes a null owner, which reads back as a null member.
      var ownerType = member.DeclaringType;
      WriteType(ownerType);
      DataWriter.WriteInt32(member.MetadataToken);
    }

    /// <summary>
    /// Reads the underlying value without a type marker; for int? it decodes a bare int.
    /// </summary>
    private object? ReadNullable(Type type) {
      var subType = Nullable.GetUnderlyingType(type);
      return Read(subType, false);
    }

    /// <summary>
    /// Forwards the boxed value without a type marker, matching ReadNullable's untyped read.
    /// </summary>
    private void WriteNullable(object value) {
      Write(value, false);
    }

    /// <summary>
    /// Enumeration instances are stored as their packed Id and resolved through GetEnumerationById,
    /// so ids must match between writer and reader.
    /// </summary>
    private object? ReadEnumeration(Type type) {
      var id = _dataReader.Value.ReadPackedInt32();
      return Enumeration.GetEnumerationById(type, id);
    }

    private void WriteEnumeration(object value) {
      _dataWriter.Value.WritePackedInt32(((Enumeration)value).Id);
    }

    private object? ReadCustomType(IByteArrayConverter converter) {
      var bytes = _dataReader.Value.ReadByteArray();
      return converter.FromByteArray(bytes);
    }

    /// <summary>
    /// A null array from the converter is written as empty, so on reading, FromByteArray receives
    /// an empty array rather than null.
    /// </summary>
    private void WriteCustomType(IByteArrayConverter converter, object value) {
      var bytes = converter.ToByteArray(value);
      _dataWriter.Value.WriteByteArray(bytes ?? Array.Empty<byte>());
    }

    /// <summary>
    /// The expression reader and writer receive this serializer, so nested parts of a tree can call
    /// back into it on the same stream.
    /// </summary>
    private object? ReadExpression(BinaryDataReader reader, Type type) {
      return new ExpressionReader(this, reader, type).Read();
    }

    private void WriteExpression(BinaryDataWriter writer, Expression value) {
      new ExpressionWriter(this, writer, value).Write();
    }

    /// <summary>
    /// ReaderDelegate boxes value-type results to object; WriterDelegate receives the boxed value,
    /// which the Register wrapper casts back to its type.
    /// </summary>
    private delegate object? ReaderDelegate(BinaryDataReader reader);
    private delegate void WriterDelegate(BinaryDataWriter writer, object? value);
  }
}
