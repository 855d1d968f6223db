/*
 * Decodes a type written by BinaryTypeWriter, starting from one CommonTypeId byte. Depending on
 * that id, it reads nothing more, a packed generic argument count with nested types, an element
 * type, a delegated expression or exception encoding, or a type-name string. Nested reads recurse
 * into Read and share the one data reader, so each call must start exactly at a type boundary.
 * Names resolved through the binder are cached per reader.
 */
using Weldevik.IO;
using Weldevik.Serialization.Utils;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Binary.Types;

internal class BinaryTypeReader
{
  public BinaryTypeReader(BinaryDataReader reader, SerializationBinder binder = null)
  {
    _reader = reader;
    _binder = binder;
    _stringToTypeMap = new();
    // Created on first use; the expression reader takes this instance so that Expression<T>
    // arguments recurse through Read.
    _expressionTypeReader = new(() => new(this));
    _exceptionTypeReader = new(() => new(_reader));
  }

  public BinaryDataReader Reader => _reader;
  public override string ToString() => $"{GetType().Name}; {nameof(_reader.Position)}={_reader.Position}; {nameof(_reader.Length)}={_reader.Length}";
  public Type Read()
  {
    CommonTypeId typeId = (CommonTypeId)_reader.ReadByte();
    // Null and DBNull are tested before the maps, mirroring the order in the writer.
    if (typeId == CommonTypeId.Null)
    {
      return null;
    }
    else if (typeId == CommonTypeId.DBNull)
    {
      return typeof(DBNull);
    }
    else if (CommonTypeMap.TryGetType(typeId, out Type type))
    {
      return type;
    }
    else if (CommonTypeMap.TryGetGenericType(typeId, out Type genericTypeDefinition))
    {
      return ReadGenericType(genericTypeDefinition);
    }
    else
    {
      switch (typeId)
      {
        case CommonTypeId.Type:
          return typeof(Type);
        case CommonTypeId.Array:
          // For int[] the stream holds Array then Int32, and MakeArrayType turns int into int[].
          Type elementType = Read();
          if (elementType == null)
          {
            throw new InvalidOperationException("Element type of " + genericTypeDefinition.FullName + " not defined.");
          }

          return elementType.MakeArrayType();

        case CommonTypeId.EventInfo:
          return typeof(EventInfo);
        case CommonTypeId.FieldInfo:
          return typeof(FieldInfo);
        case CommonTypeId.PropertyInfo:
          return typeof(PropertyInfo);
        case CommonTypeId.MethodInfo:
          return typeof(MethodInfo);
        case CommonTypeId.ConstructorInfo:
          return typeof(ConstructorInfo);
        case CommonTypeId.Expression:
          return _expressionTypeReader.Value.Read();
        case CommonTypeId.Exception:
          return _exceptionTypeReader.Value.Read();
        case CommonTypeId.EncodedAsString:
          string typeName = _reader.ReadString();
          // A null or empty name falls through to the invalid-id exception below.
          if (!string.IsNullOrEmpty(typeName))
          {
            return _stringToTypeMap.GetOrAdd(typeName, x => SerializationHelper.StringToType(x, _binder));
          }

          break;
      }

      throw new InvalidOperationException($"Invalid {nameof(CommonTypeId)}: {typeId}.");
    }
  }

  private Type ReadGenericType(Type genericTypeDefinition)
  {
    int arguementsCount = _reader.ReadPackedInt32();
    // A count of 0 means the writer stored an open generic definition, so it is returned unbound.
    if (arguementsCount == 0)
    {
      return genericTypeDefinition;
    }

    Type[] typeArguments = new Type[arguementsCount];
    for (int i = 0; i < arguementsCount; ++i)
    {
      // For List<int> the stream holds ListT, count 1 and Int32, which gives
      // List<>.MakeGenericType(int); a Null id for any argument is rejected.
      Type typeArgument = Read();
      typeArguments[i] = typeArgument ?? throw new InvalidOperationException(
        $"Cannot read generic type arguments of type {genericTypeDefinition}.");
    }

    return genericTypeDefinition.MakeGenericType(typeArguments);
  }

  private readonly BinaryDataReader _reader;
  private readonly SerializationBinder _binder;
  private readonly Dictionary<string, Type> _stringToTypeMap;
  private readonly Lazy<BinaryExpressionTypeReader> _expressionTypeReader;
  private readonly Lazy<BinaryExceptionTypeReader> _exceptionTypeReader;
}
