/*
 * Encodes a type as one CommonTypeId byte plus whatever that id needs. Generic arguments, array
 * element types and expression type arguments are written by recursive calls. Expression and
 * exception types go through lazily created helper writers, and anything else becomes a
 * binder-produced name string cached per writer. The order of the checks in Write decides the
 * encoding, and BinaryTypeReader must decode the same layout.
 */
using Weldevik.IO;
using Weldevik.Serialization.Utils;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Numerics;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Binary.Types;

internal class BinaryTypeWriter
{
  public BinaryTypeWriter(BinaryDataWriter writer, SerializationBinder binder = null)
  {
    _writer = writer;
    _binder = binder;
    _typeToStringMap = new();
    _expressionTypeWriter = new(() => new(this));
    _exceptionTypeWriter = new(() => new(_writer));
  }

  public BinaryDataWriter Writer => _writer;
  public override string ToString() => $"{GetType().Name}; {nameof(_writer.Position)}={_writer.Position}; {nameof(_writer.Length)}={_writer.Length}";
  /// <summary>
  /// Map lookups come before the array and assignability tests, so byte[] gets its single ByteArray
  /// id instead of Array plus Byte.
  /// </summary>
  public void Write(Type type)
  {
    if (type == null)
    {
      _writer.WriteByte((byte)CommonTypeId.Null);
    }
    else if (type == typeof(DBNull))
    {
      _writer.WriteByte((byte)CommonTypeId.DBNull);
    }
    else if (CommonTypeMap.TryGetTypeId(type, out CommonTypeId typeId))
    {
      _writer.WriteByte((byte)typeId);
    }
    else if (type.IsGenericType && TryWriteGenericType(type))
    {
      // TryWriteGenericType has already written the id and arguments. When it returns false
      // nothing was written and the type falls through, so Expression<Func<int>>, which is not in
      // the generic map, reaches the expression writer.
      return;
    }
    else if (typeof(Type).IsAssignableFrom(type))
    {
      // Any Type subclass collapses to the Type id, which reads back as typeof(Type).
      _writer.WriteByte((byte)CommonTypeId.Type);
    }
    else if (SerializationHelper.IsOneDimensionalArray(type))
    {
      _writer.WriteByte((byte)CommonTypeId.Array);
      Type elementType = type.GetElementType();
      if (elementType == null)
      {
        throw new InvalidOperationException("Element type of " + type.FullName + " not defined.");
      }

      Write(elementType);
    }
    else if (typeof(EventInfo).IsAssignableFrom(type))
    {
      // Reflection member subclasses are likewise stored as their base type only.
      _writer.WriteByte((byte)CommonTypeId.EventInfo);
    }
    else if (typeof(FieldInfo).IsAssignableFrom(type))
    {
      _writer.WriteByte((byte)CommonTypeId.FieldInfo);
    }
    else if (typeof(PropertyInfo).IsAssignableFrom(type))
    {
      _writer.WriteByte((byte)CommonTypeId.PropertyInfo);
    }
    else if (typeof(MethodInfo).IsAssignableFrom(type))
    {
      _writer.WriteByte((byte)CommonTypeId.MethodInfo);
    }
    else if (typeof(ConstructorInfo).IsAssignableFrom(type))
    {
      _writer.WriteByte((byte)CommonTypeId.ConstructorInfo);
    }
    else if (typeof(Expression).IsAssignableFrom(type))
    {
      _expressionTypeWriter.Value.Write(type);
    }
    else if (typeof(Exception).IsAssignableFrom(type))
    {
      _exceptionTypeWriter.Value.Write(type);
    }
    else
    {
      // Types with no other encoding need a non-empty name, otherwise writing fails.
      string typeString = _typeToStringMap.GetOrAdd(type, SerializationHelper.TypeToString(type, _binder));
      if (!string.IsNullOrEmpty(typeString))
      {
        _writer.WriteByte((byte)CommonTypeId.EncodedAsString);
        _writer.WriteString(typeString);
      }
      else
      {
        throw new InvalidOperationException($"Invalid type: {type}");
      }
    }
  }

  private bool TryWriteGenericType(Type type)
  {
    if (!CommonTypeMap.TryGetGenericTypeId(type.IsGenericTypeDefinition
      ? type : type.GetGenericTypeDefinition(), out CommonTypeId typeId))
    {
      return false;
    }

    _writer.WriteByte((byte)typeId);
    if (type.IsGenericTypeDefinition)
    {
      // A zero count marks an open definition such as List<>; Dictionary<string, int> instead
      // writes DictionaryT2, 2, String, Int32.
      _writer.WritePackedInt32(0);
    }
    else
    {
      Type[] typeArguments = type.GenericTypeArguments;
      _writer.WritePackedInt32(typeArguments.Length);
      foreach (Type typeArgument in typeArguments)
      {
        Write(typeArgument);
      }
    }

    return true;
  }

  private readonly BinaryDataWriter _writer;
  private readonly SerializationBinder _binder;
  private readonly Dictionary<Type, string> _typeToStringMap;
  private readonly Lazy<BinaryExpressionTypeWriter> _expressionTypeWriter;
  private readonly Lazy<BinaryExceptionTypeWriter> _exceptionTypeWriter;
}
