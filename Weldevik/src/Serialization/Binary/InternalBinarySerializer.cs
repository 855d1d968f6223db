/*
 * Converts objects to and from one binary stream. Write emits an optional type header through
 * TypeWriter and then a payload chosen by the value's runtime type. Read takes that header and
 * follows the same order of checks to rebuild the value: byte-array converter, DBNull, Nullable,
 * the static table of base-type delegates, Type, MemberInfo, Enumeration, Expression, then a
 * special serializer picked by reflection and cached per instance. The data reader, data writer
 * and type reader/writer are created on first use over the same stream. Special serializers and
 * expression readers/writers receive this instance, so nested values recurse back through Read and
 * Write.
 */
using System.Collections;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Weldevik.Conversion;
using Weldevik.Diagnostics;
using Weldevik.IO;
using Weldevik.Reflection;
using Weldevik.Serialization.Binary.Expressions;
using Weldevik.Serialization.Binary.Special;
using Weldevik.Serialization.Binary.Types;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Binary;

internal class InternalBinarySerializer
{
    /// <summary>
    /// These delegates drop the generic parameter so that readers and writers for every base type
    /// fit in one dictionary.
    /// </summary>
    private delegate object ReaderDelegate( DataReader reader );
    private delegate void WriterDelegate( DataWriter writer, object value );

    /// <summary>
    /// Fills the shared table once per process; Register calls Dictionary.Add, so registering the
    /// same type twice would throw an ArgumentException.
    /// </summary>
    static InternalBinarySerializer()
    {
        Register( ReadString, WriteString );
        Register( ReadChar, WriteChar );

        Register( ReadBoolean, WriteBoolean );

        Register( ReadSByte, WriteSByte );
        Register( ReadInt16, WriteInt16 );
        // Both 32-bit and 64-bit integers, signed and unsigned, go through the packed read and
        // write methods, while the 8-bit and 16-bit types use the plain ones.
        Register( ReadInt32, WriteInt32 );
        Register( ReadInt64, WriteInt64 );

        Register( ReadByte, WriteByte );
        Register( ReadUInt16, WriteUInt16 );
        Register( ReadUInt32, WriteUInt32 );
        Register( ReadUInt64, WriteUInt64 );

        // The 128-bit integers also use the packed forms.
        Register( ReadInt128, WriteInt128 );
        Register( ReadUInt128, WriteUInt128 );
        Register( ReadHalf, WriteHalf );
        Register( ReadSingle, WriteSingle );
        Register( ReadDouble, WriteDouble );
        Register( ReadDecimal, WriteDecimal );
        Register( ReadBigInteger, WriteBigInteger );
        Register( ReadComplex, WriteComplex );

        // Pointer-sized values are widened to 64 bits, so the bytes written are the same whatever
        // the process bitness.
        Register( ReadIntPtr, WriteIntPtr );
        Register( ReadUIntPtr, WriteUIntPtr );

        Register( ReadTimeSpan, WriteTimeSpan );
        Register( ReadDateTime, WriteDateTime );
        Register( ReadDateTimeOffset, WriteDateTimeOffset );
        Register( ReadDateOnly, WriteDateOnly );
        Register( ReadTimeOnly, WriteTimeOnly );

        Register( ReadGuid, WriteGuid );
        Register( ReadRune, WriteRune );
        Register( ReadVersion, WriteVersion );
        Register( ReadIPAddress, WriteIPAddress );
        Register( ReadPhysicalAddress, WritePhysicalAddress );
        Register( ReadStringBuilder, WriteStringBuilder );
        Register( ReadUri, WriteUri );
        Register( ReadTimeZoneInfo, WriteTimeZoneInfo );

        // Because ReadCore and WriteCore consult this table before GetSpecialSerializer, byte[]
        // and char[] use these handlers instead of ArraySerializer.
        Register( ReadByteArray, WriteByteArray );
        Register( ReadCharArray, WriteCharArray );
    }

    /// <summary>
    /// A null options argument falls back to a default BinarySerializationOptions, and the reader
    /// and writer are not built until first used.
    /// </summary>
    public InternalBinarySerializer( Stream stream, BinarySerializationOptions options )
    {
        _stream = stream;
        _options = options ?? new BinarySerializationOptions();
        _container = new ObjectContainer();
        _specialTypeSerializers = new Dictionary<Type, ISpecialSerializer>();
        _dataReader = new Lazy<DataReader>( CreateDataReader );
        _dataWriter = new Lazy<DataWriter>( CreateDataWriter );
        // The type reader and writer wrap the same DataReader and DataWriter as the payloads, so
        // type headers and values are interleaved in one stream.
        _typeReader = new Lazy<TypeReader>( () => new TypeReader( _dataReader.Value ) );
        _typeWriter = new Lazy<TypeWriter>( () => new TypeWriter( _dataWriter.Value ) );
    }

    /// <summary>
    /// Keyed by exact type, so a subclass of a registered type does not match its base entry; it is
    /// written only by the static constructor.
    /// </summary>
    private static readonly Dictionary<Type, Tuple<ReaderDelegate, WriterDelegate>> _baseTypeSerializers = new();
    private readonly Stream _stream;
    private readonly BinarySerializationOptions _options;
    private readonly ObjectContainer _container;
    /// <summary>
    /// Per-instance cache of the serializers chosen by GetSpecialSerializerCore, keyed by runtime
    /// type.
    /// </summary>
    private readonly Dictionary<Type, ISpecialSerializer> _specialTypeSerializers;
    private readonly Lazy<DataReader> _dataReader;
    private readonly Lazy<DataWriter> _dataWriter;
    private readonly Lazy<TypeReader> _typeReader;
    private readonly Lazy<TypeWriter> _typeWriter;

    public ObjectContainer Container => _container;

    public DataReader DataReader => _dataReader.Value;
    public DataWriter DataWriter => _dataWriter.Value;

    /// <summary>
    /// Expects a type header ahead of the payload, as written by Write(object).
    /// </summary>
    public object? Read( Type expectedType )
    {
        return Read( expectedType, true );
    }

    /// <summary>
    /// With encodeTypeInfo false, no header is read and expectedType must name the payload's exact
    /// type. With a header, a null type means the value written was null and no payload follows.
    /// Example: the writer stored an int 5 and the caller expects long; actualType is int, ReadCore
    /// returns a boxed int, and Converter.TryConvert is asked for long.
    /// </summary>
    public object? Read( Type? expectedType, bool encodeTypeInfo )
    {
        if ( !encodeTypeInfo )
            return ReadCore( expectedType! );

        var actualType = ReadType();

        if ( actualType is null )
        {
            if ( expectedType is null )
                return null;

            return expectedType.GetDefaultValue();
        }

        var value = ReadCore( actualType );

        // Conversion is only tried when the types differ; if it fails, the value is returned in
        // its actual type, so the caller may receive something other than expectedType.
        if ( expectedType is not null && expectedType != actualType
                                      && Converter.TryConvert( expectedType, actualType, value, out var converted ) )
        {
            return converted;
        }

        return value;
    }

    public void Write( object? value )
    {
        Write( value, true );
    }

    /// <summary>
    /// The header holds the runtime type, or null for a null value. Without a header, the reader
    /// must already know the exact type to pass to ReadCore.
    /// </summary>
    public void Write( object? value, bool encodeTypeInfo )
    {
        if ( !encodeTypeInfo )
        {
            WriteCore( value );
            return;
        }

        WriteType( value?.GetType() );
        WriteCore( value );
    }

    /// <summary>
    /// The order of checks must match WriteCore exactly, since the reader picks a branch from the
    /// type alone; moving a check on one side changes the format. A registered byte-array converter
    /// wins over every other rule, base types included.
    /// </summary>
    private object ReadCore( Type type )
    {
        var reader = _dataReader.Value;
        var converter = SerializationEnvironment.GetByteArrayConverter( type );
        if ( converter is not null )
            return ReadCustomType( converter );

        // DBNull has no payload; WriteCore writes nothing for it.
        if ( type == typeof( DBNull ) )
            return DBNull.Value;

        // Reached with a Nullable type from ReadNullable or a header; the underlying value is read
        // without its own header.
        if ( type.IsGenericType && type.GetGenericTypeDefinition() == typeof( Nullable<> ) )
            return ReadNullable( type );

        if ( _baseTypeSerializers.TryGetValue( type, out var serializers ) )
            return serializers.Item1( reader );

        // Type is tested before MemberInfo because System.Type derives from MemberInfo and needs
        // the type-header encoding, not the member one.
        if ( typeof( Type ).IsAssignableFrom( type ) )
            return ReadType();

        if ( typeof( MemberInfo ).IsAssignableFrom( type ) )
            return ReadMember();

        // IsSubclassOf excludes the Enumeration base class itself.
        if ( type.IsSubclassOf( typeof( Enumeration ) ) )
            return ReadEnumeration( type );

        if ( typeof( Expression ).IsAssignableFrom( type ) )
            return ReadExpression( reader, type );

        // Any remaining type goes to the cached special serializer; when none applies, the type is
        // reported as unsupported.
        var serializer = GetSpecialSerializer( type );
        if ( serializer is not null )
            return serializer.Read( this, reader, type );

        throw Exceptions.Serialization_NotSupportedType( type );
    }

    /// <summary>
    /// A null value writes no payload; with a header, the null type already tells the reader there
    /// is nothing to read.
    /// </summary>
    private void WriteCore( object? value )
    {
        if ( value is null )
            return;

        var writer = _dataWriter.Value;
        var type = value.GetType();
        var converter = SerializationEnvironment.GetByteArrayConverter( type );
        if ( converter is not null )
        {
            WriteCustomType( converter, value );
            return;
        }

        if ( type == typeof( DBNull ) )
            return;

        if ( type.IsGenericType && type.GetGenericTypeDefinition() == typeof( Nullable<> ) )
        {
            WriteNullable( value );
            return;
        }

        if ( _baseTypeSerializers.TryGetValue( type, out var serializers ) )
        {
            serializers.Item2( writer, value );
            return;
        }

        if ( typeof( Type ).IsAssignableFrom( type ) )
        {
            WriteType( (Type) value );
            return;
        }

        if ( typeof( MemberInfo ).IsAssignableFrom( type ) )
        {
            WriteMember( (MemberInfo) value );
            return;
        }

        // Enumeration subclasses are written as their Id only.
        if ( type.IsSubclassOf( typeof( Enumeration ) ) )
        {
            WriteEnumeration( value );
            return;
        }

        if ( typeof( Expression ).IsAssignableFrom( type ) )
        {
            WriteExpression( writer, (Expression) value );
            return;
        }

        var serializer = GetSpecialSerializer( type );
        if ( serializer is not null )
        {
            serializer.Write( this, writer, type, value );
            return;
        }

        throw Exceptions.Serialization_NotSupportedType( type );
    }

    /// <summary>
    /// Wraps a typed pair into untyped delegates; the writer casts the boxed value back to T, and
    /// the entry is keyed by typeof(T).
    /// </summary>
    private static void Register<T>( Func<DataReader, T> read, Action<DataWriter, T> write )
    {
        var read_ = new ReaderDelegate( reader => read( reader )! );
        var write_ = new WriterDelegate( ( writer, value ) => write( writer, (T) value! ) );
        _baseTypeSerializers.Add( typeof( T ), new Tuple<ReaderDelegate, WriterDelegate>( read_, write_ ) );
    }

    /// <summary>
    /// Looks up the reflection-based choice once per type and keeps it for later calls on this
    /// instance.
    /// </summary>
    private ISpecialSerializer? GetSpecialSerializer( Type type )
    {
        return _specialTypeSerializers.GetOrAdd( type, GetSpecialSerializerCore );
    }

    /// <summary>
    /// Checks run from most to least specific: enum, array, generic and then non-generic
    /// IDictionary, generic and then non-generic IEnumerable, ISerializable, a meta-model entry
    /// with members, and finally any concrete type. Dictionaries are tested before enumerables
    /// because they also implement IEnumerable. Example: List&lt;int&gt; gives
    /// EnumerableSerializer&lt;List&lt;int&gt;,int&gt;, and Dictionary&lt;string,int&gt; gives
    /// DictionarySerializer&lt;Dictionary&lt;string,int&gt;,string,int&gt;.
    /// </summary>
    private static ISpecialSerializer? GetSpecialSerializerCore( Type type )
    {
        var typeInfo = type.GetTypeInfo();

        if ( type.IsEnum )
        {
            var underlyingType = type.GetEnumUnderlyingType();
            return (ISpecialSerializer) Activator.CreateInstance(
                typeof( EnumSerializer<,> ).MakeGenericType( type, underlyingType ) )!;
        }

        if ( type.IsArray )
        {
            var elementType = type.GetElementType()!;
            return (ISpecialSerializer) Activator.CreateInstance(
                typeof( ArraySerializer<,> ).MakeGenericType( type, elementType ) )!;
        }

        // If a type implements several IDictionary<,> interfaces, the first one reported by
        // ImplementedInterfaces decides the key and value types.
        var iDictionary = typeInfo.ImplementedInterfaces.FirstOrDefault( x =>
            x.GetTypeInfo().IsGenericType && x.GetGenericTypeDefinition() == typeof( IDictionary<,> ) );
        if ( iDictionary is not null )
        {
            var keyType = iDictionary.GenericTypeArguments[0];
            var valueType = iDictionary.GenericTypeArguments[1];
            return (ISpecialSerializer) Activator.CreateInstance(
                typeof( DictionarySerializer<,,> ).MakeGenericType( type, keyType, valueType ) )!;
        }

        if ( type.ImplementsInterface( typeof( IDictionary ) ) )
        {
            return (ISpecialSerializer) Activator.CreateInstance(
                typeof( DictionarySerializer<> ).MakeGenericType( type ) )!;
        }

        // Likewise, the first IEnumerable<> found fixes the element type.
        var iEnumerable = typeInfo.ImplementedInterfaces.FirstOrDefault( x =>
            x.GetTypeInfo().IsGenericType && x.GetGenericTypeDefinition() == typeof( IEnumerable<> ) );
        if ( iEnumerable is not null )
        {
            var elementType = iEnumerable.GenericTypeArguments[0];
            return (ISpecialSerializer) Activator.CreateInstance(
                typeof( EnumerableSerializer<,> ).MakeGenericType( type, elementType ) )!;
        }

        if ( type.ImplementsInterface( typeof( IEnumerable ) ) )
        {
            return (ISpecialSerializer) Activator.CreateInstance(
                typeof( EnumerableSerializer<> ).MakeGenericType( type ) )!;
        }

        if ( type.ImplementsInterface( typeof( ISerializable ) ) )
        {
            return (ISpecialSerializer) Activator.CreateInstance(
                typeof( SerializableSerializer<> ).MakeGenericType( type ) )!;
        }

        // A meta-model entry counts only if it lists at least one member.
        var model = SerializationMetaModel.Default;
        var metaType = model.GetMetaType( type );
        if ( metaType is not null && metaType.Members.Length > 0 )
        {
            return (ISpecialSerializer) Activator.CreateInstance(
                typeof( ObjectSerializer<> ).MakeGenericType( type ) )!;
        }

        // Fallback for any other concrete class or struct; interfaces are abstract, so they,
        // abstract classes, object and primitives get null and are rejected by the caller.
        if ( type != typeof( object ) && !type.IsAbstract && !type.IsArray && !type.IsEnum && !type.IsPrimitive )
        {
            return (ISpecialSerializer) Activator.CreateInstance(
                typeof( ObjectSerializer<> ).MakeGenericType( type ) )!;
        }

        return null;
    }

    /// <summary>
    /// Reader and writer share the stream, endianness and encoding, with UTF-8 used when none is
    /// set, so data reads back only with matching options.
    /// </summary>
    private DataReader CreateDataReader()
    {
        return new DataReader( _stream, _options.Endianness, _options.Encoding ?? Encoding.UTF8 );
    }

    private DataWriter CreateDataWriter()
    {
        return new DataWriter( _stream, _options.Endianness, _options.Encoding ?? Encoding.UTF8 );
    }

    private static string ReadString( DataReader reader )
    {
        return reader.ReadString();
    }

    private static void WriteString( DataWriter writer, string value )
    {
        writer.WriteString( value );
    }

    private static char ReadChar( DataReader reader )
    {
        return reader.ReadChar();
    }

    private static void WriteChar( DataWriter writer, char value )
    {
        writer.WriteChar( value );
    }

    /// <summary>
    /// Stored as one byte; any nonzero byte reads as true.
    /// </summary>
    private static bool ReadBoolean( DataReader reader )
    {
        return reader.ReadByte() is not 0;
    }

    private static void WriteBoolean( DataWriter writer, bool value )
    {
        writer.WriteByte( value ? (byte) 1 : (byte) 0 );
    }

    private static sbyte ReadSByte( DataReader reader )
    {
        return reader.ReadSByte();
    }

    private static void WriteSByte( DataWriter writer, sbyte value )
    {
        writer.WriteSByte( value );
    }

    private static short ReadInt16( DataReader reader )
    {
        return reader.ReadInt16();
    }

    private static void WriteInt16( DataWriter writer, short value )
    {
        writer.WriteInt16( value );
    }

    private static int ReadInt32( DataReader reader )
    {
        return reader.ReadPackedInt32();
    }

    private static void WriteInt32( DataWriter writer, int value )
    {
        writer.WritePackedInt32( value );
    }

    private static long ReadInt64( DataReader reader )
    {
        return reader.ReadPackedInt64();
    }

    private static void WriteInt64( DataWriter writer, long value )
    {
        writer.WritePackedInt64( value );
    }

    private static byte ReadByte( DataReader reader )
    {
        return reader.ReadByte();
    }

    private static void WriteByte( DataWriter writer, byte value )
    {
        writer.WriteByte( value );
    }

    private static ushort ReadUInt16( DataReader reader )
    {
        return reader.ReadUInt16();
    }

    private static void WriteUInt16( DataWriter writer, ushort value )
    {
        writer.WriteUInt16( value );
    }

    private static uint ReadUInt32( DataReader reader )
    {
        return reader.ReadPackedUInt32();
    }

    private static void WriteUInt32( DataWriter writer, uint value )
    {
        writer.WritePackedUInt32( value );
    }

    private static ulong ReadUInt64( DataReader reader )
    {
        return reader.ReadPackedUInt64();
    }

    private static void WriteUInt64( DataWriter writer, ulong value )
    {
        writer.WritePackedUInt64( value );
    }

    private static Int128 ReadInt128( DataReader reader )
    {
        return reader.ReadPackedInt128();
    }

    private static void WriteInt128( DataWriter writer, Int128 value )
    {
        writer.WritePackedInt128( value );
    }

    private static UInt128 ReadUInt128( DataReader reader )
    {
        return reader.ReadPackedUInt128();
    }

    private static void WriteUInt128( DataWriter writer, UInt128 value )
    {
        writer.WritePackedUInt128( value );
    }

    private static Half ReadHalf( DataReader reader )
    {
        return reader.ReadHalf();
    }

    private static void WriteHalf( DataWriter writer, Half value )
    {
        writer.WriteHalf( value );
    }

    private static float ReadSingle( DataReader reader )
    {
        return reader.ReadSingle();
    }

    private static void WriteSingle( DataWriter writer, float value )
    {
        writer.WriteSingle( value );
    }

    private static double ReadDouble( DataReader reader )
    {
        return reader.ReadDouble();
    }

    private static void WriteDouble( DataWriter writer, double value )
    {
        writer.WriteDouble( value );
    }

    private static decimal ReadDecimal( DataReader reader )
    {
        return reader.ReadDecimal();
    }

    private static void WriteDecimal( DataWriter writer, decimal value )
    {
        writer.WriteDecimal( value );
    }

    private static System.Numerics.BigInteger ReadBigInteger( DataReader reader )
    {
        return reader.ReadBigInteger();
    }

    private static void WriteBigInteger( DataWriter writer, System.Numerics.BigInteger value )
    {
        writer.WriteBigInteger( value );
    }

    private static System.Numerics.Complex ReadComplex( DataReader reader )
    {
        return reader.ReadComplex();
    }

    private static void WriteComplex( DataWriter writer, System.Numerics.Complex value )
    {
        writer.WriteComplex( value );
    }

    /// <summary>
    /// On a 32-bit process, a stored value outside the Int32 range makes the IntPtr constructor
    /// throw OverflowException.
    /// </summary>
    private static IntPtr ReadIntPtr( DataReader reader )
    {
        return new IntPtr( reader.ReadPackedInt64() );
    }

    private static void WriteIntPtr( DataWriter writer, IntPtr value )
    {
        writer.WritePackedInt64( value.ToInt64() );
    }

    private static UIntPtr ReadUIntPtr( DataReader reader )
    {
        return new UIntPtr( reader.ReadPackedUInt64() );
    }

    private static void WriteUIntPtr( DataWriter writer, UIntPtr value )
    {
        writer.WritePackedUInt64( value.ToUInt64() );
    }

    private static TimeSpan ReadTimeSpan( DataReader reader )
    {
        return reader.ReadTimeSpan();
    }

    private static void WriteTimeSpan( DataWriter writer, TimeSpan value )
    {
        writer.WriteTimeSpan( value );
    }

    private static DateTime ReadDateTime( DataReader reader )
    {
        return reader.ReadDateTime();
    }

    private static void WriteDateTime( DataWriter writer, DateTime value )
    {
        writer.WriteDateTime( value );
    }

    private static DateTimeOffset ReadDateTimeOffset( DataReader reader )
    {
        return reader.ReadDateTimeOffset();
    }

    private static void WriteDateTimeOffset( DataWriter writer, DateTimeOffset value )
    {
        writer.WriteDateTimeOffset( value );
    }

    private static DateOnly ReadDateOnly( DataReader reader )
    {
        return reader.ReadDateOnly();
    }

    private static void WriteDateOnly( DataWriter writer, DateOnly value )
    {
        writer.WriteDateOnly( value );
    }

    private static TimeOnly ReadTimeOnly( DataReader reader )
    {
        return reader.ReadTimeOnly();
    }

    private static void WriteTimeOnly( DataWriter writer, TimeOnly value )
    {
        writer.WriteTimeOnly( value );
    }

    private static Guid ReadGuid( DataReader reader )
    {
        return reader.ReadGuid();
    }

    private static void WriteGuid( DataWriter writer, Guid value )
    {
        writer.WriteGuid( value );
    }

    private static Rune ReadRune( DataReader reader )
    {
        return reader.ReadRune();
    }

    private static void WriteRune( DataWriter writer, Rune value )
    {
        writer.WriteRune( value );
    }

    private static Version ReadVersion( DataReader reader )
    {
        return reader.ReadVersion();
    }

    private static void WriteVersion( DataWriter writer, Version value )
    {
        writer.WriteVersion( value );
    }

    private static System.Net.IPAddress ReadIPAddress( DataReader reader )
    {
        return reader.ReadIPAddress();
    }

    private static void WriteIPAddress( DataWriter writer, System.Net.IPAddress value )
    {
        writer.WriteIPAddress( value );
    }

    private static System.Net.NetworkInformation.PhysicalAddress ReadPhysicalAddress( DataReader reader )
    {
        return reader.ReadPhysicalAddress();
    }

    private static void WritePhysicalAddress( DataWriter writer, System.Net.NetworkInformation.PhysicalAddress value )
    {
        writer.WritePhysicalAddress( value );
    }

    /// <summary>
    /// Only the text is kept; the builder's capacity is not stored.
    /// </summary>
    private static System.Text.StringBuilder ReadStringBuilder( DataReader reader )
    {
        return new System.Text.StringBuilder( reader.ReadString() );
    }

    private static void WriteStringBuilder( DataWriter writer, System.Text.StringBuilder value )
    {
        writer.WriteString( value.ToString() );
    }

    /// <summary>
    /// A string that does not parse as a relative or absolute URI yields null instead of throwing.
    /// </summary>
    private static Uri? ReadUri( DataReader reader )
    {
        if ( !Uri.TryCreate( reader.ReadString(), UriKind.RelativeOrAbsolute, out var uri ) )
            return null;

        return uri;
    }

    private static void WriteUri( DataWriter writer, Uri value )
    {
        writer.WriteString( value.ToString() );
    }

    /// <summary>
    /// Round-trips through the serialized-string form that TimeZoneInfo produces, so custom zones
    /// can be restored as well as system ones.
    /// </summary>
    private static TimeZoneInfo ReadTimeZoneInfo( DataReader reader )
    {
        return TimeZoneInfo.FromSerializedString( reader.ReadString() );
    }

    private static void WriteTimeZoneInfo( DataWriter writer, TimeZoneInfo value )
    {
        writer.WriteString( value.ToSerializedString() );
    }

    private static byte[] ReadByteArray( DataReader reader )
    {
        return reader.ReadByteArray();
    }

    private static void WriteByteArray( DataWriter writer, byte[] value )
    {
        writer.WriteByteArray( value );
    }

    /// <summary>
    /// The char array is stored as a string, in the same format as a string payload.
    /// </summary>
    private static char[] ReadCharArray( DataReader reader )
    {
        return reader.ReadString().ToCharArray();
    }

    private static void WriteCharArray( DataWriter writer, char[] value )
    {
        writer.WriteString( new string( value ) );
    }

    public Type? ReadType()
    {
        return _typeReader.Value.Read();
    }

    public void WriteType( Type? type )
    {
        _typeWriter.Value.Write( type );
    }

    /// <summary>
    /// Reads the declaring type, then a fixed Int32 metadata token, and searches instance, static,
    /// public and non-public members for that token; it returns null when no member matches.
    /// Metadata tokens identify members within their module, so reading needs the same assembly as
    /// writing.
    /// </summary>
    public MemberInfo? ReadMember()
    {
        var t = ReadType();
        if ( t is null )
            return null;

        var metadataToken = DataReader.ReadInt32();
        return t.GetMembers( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public |
                             BindingFlags.NonPublic )
                .FirstOrDefault( x => x.MetadataToken == metadataToken );
    }

    /// <summary>
    /// A member whose DeclaringType is null writes a null type header and no token, so ReadMember
    /// returns null for it.
    /// </summary>
    public void WriteMember( MemberInfo? member )
    {
        if ( member is null )
        {
            WriteType( null );
        }
        else
        {
            var t = member.DeclaringType;
            WriteType( t );
            DataWriter.WriteInt32( member.MetadataToken );
        }
    }

    /// <summary>
    /// Reads the underlying value with no header of its own, matching WriteNullable, which writes
    /// without one.
    /// </summary>
    private object ReadNullable( Type type )
    {
        var underlyingType = Nullable.GetUnderlyingType( type )!;
        return Read( underlyingType, false )!;
    }

    private void WriteNullable( object value )
    {
        Write( value, false );
    }

    /// <summary>
    /// The Id is stored as a packed Int32 and resolved back to the matching Enumeration instance
    /// for the requested type.
    /// </summary>
    private object ReadEnumeration( Type type )
    {
        var id = _dataReader.Value.ReadPackedInt32();
        return Enumeration.GetEnumerationById( type, id );
    }

    private void WriteEnumeration( object value )
    {
        _dataWriter.Value.WritePackedInt32( ( (Enumeration) value ).Id );
    }

    /// <summary>
    /// The converter's bytes are written with WriteByteArray and read back with ReadByteArray, so
    /// the converter alone defines their content.
    /// </summary>
    private object ReadCustomType( IByteArrayConverter converter )
    {
        var bytes = _dataReader.Value.ReadByteArray();
        return converter.FromByteArray( bytes );
    }

    private void WriteCustomType( IByteArrayConverter converter, object value )
    {
        var bytes = converter.ToByteArray( value );
        _dataWriter.Value.WriteByteArray( bytes );
    }

    /// <summary>
    /// The expression reader and writer get this serializer so that nested constants, types and
    /// members go back through the same dispatch.
    /// </summary>
    private object ReadExpression( DataReader reader, Type type )
    {
        var expressionReader = new ExpressionReader( this, reader, type );
        return expressionReader.Read();
    }

    private void WriteExpression( DataWriter writer, Expression value )
    {
        var expressionWriter = new ExpressionWriter( this, writer, value );
        expressionWriter.Write();
    }
}
