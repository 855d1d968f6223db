/*
 * Decodes a type from the binary stream: a one-byte common type id either names the type or says
 * what follows, such as generic arguments, an array element type, an expression or exception
 * encoding, or a type name. Generic and array cases recurse into Read, and resolved names are
 * cached per reader.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.IO;
using Weldevik.Internal;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Binary.Types;

internal class TypeReader
{
    private readonly DataReader _reader;
    /// <summary>
    /// Caches resolved names for this reader, so a name repeated in one stream is resolved once;
    /// keys compare ordinally.
    /// </summary>
    private readonly Dictionary<string, Type> _stringToTypeMap;

    private readonly Lazy<ExpressionTypeReader> _expressionTypeReader;
    private readonly Lazy<ExceptionTypeReader> _exceptionTypeReader;

    public DataReader DataReader => _reader;

    public TypeReader(DataReader reader)
    {
        _reader = reader;
        _stringToTypeMap = new Dictionary<string, Type>(StringComparer.Ordinal);

        // Created on the first expression or exception id only; the expression reader gets this
        // instance so it can read nested delegate types.
        _expressionTypeReader = new Lazy<ExpressionTypeReader>(() => new ExpressionTypeReader(this));
        _exceptionTypeReader = new Lazy<ExceptionTypeReader>(() => new ExceptionTypeReader(_reader));
    }

    public override string ToString() => $"{GetType().Name}; {nameof(_reader.Position)}={_reader.Position}; {nameof(_reader.Length)}={_reader.Length}";

    public Type? Read()
    {
        var typeId = (CommonTypeId)_reader.ReadByte();
        // A null type is written as this id, so Read returns null rather than failing.
        if (typeId == CommonTypeId.VoidAsNull)
            return null;

        if (typeId == CommonTypeId.DBNull)
            return typeof(DBNull);

        if (CommonTypeMap.TryGetType(typeId, out var type))
            return type;


        if (CommonTypeMap.TryGetGenericType(typeId, out type))
            return ReadGenericType(type);

        if (typeId == CommonTypeId.Type)
            return typeof(Type);

        if (typeId == CommonTypeId.Array)
            return Read()!.MakeArrayType();

        if (typeId == CommonTypeId.EventInfo)
            return typeof(EventInfo);
        if (typeId == CommonTypeId.FieldInfo)
            return typeof(FieldInfo);
        if (typeId == CommonTypeId.PropertyInfo)
            return typeof(PropertyInfo);
        if (typeId == CommonTypeId.MethodInfo)
            return typeof(MethodInfo);
        if (typeId == CommonTypeId.ConstructorInfo)
            return typeof(ConstructorInfo);

        if (typeId == CommonTypeId.Expression)
            return _expressionTypeReader.Value.Read();
        if (typeId == CommonTypeId.Exception)
            return _exceptionTypeReader.Value.Read();

        // Custom type, typically serialized as string.
        if (typeId == CommonTypeId.EncodedAsString)
        {
            var typeString = _reader.ReadString();
            return _stringToTypeMap.GetOrAdd(typeString, SerializationHelper.StringToType);
        }
        throw new InvalidOperationException($"Invalid {nameof(CommonTypeId)}: {typeId}.");
    }

    private Type ReadGenericType(Type genericTypeDefinition)
    {
        // A count of 0 marks an open generic type definition; otherwise the arguments follow in
        // order, e.g. count 2 and then the two argument encodings.
        var argumentCount = _reader.ReadPackedInt32();
        if (argumentCount == 0)
            return genericTypeDefinition;

        var argumentTypes = new Type[argumentCount];
        for (int i = 0; i < argumentCount; i++)
            argumentTypes[i] = Read()!;
        return genericTypeDefinition.MakeGenericType(argumentTypes);
    }
}
