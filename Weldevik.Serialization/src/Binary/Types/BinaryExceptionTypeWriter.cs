/*
 * Encodes an exception type as the Exception marker, then either a mapped id or the Unknown id
 * plus a type-name string.
 */
using Weldevik.IO;
using Weldevik.Serialization.Utils;
using System;

namespace Weldevik.Serialization.Binary.Types;

internal class BinaryExceptionTypeWriter
{
  public BinaryExceptionTypeWriter(BinaryDataWriter writer) => _writer = writer;
  public override string ToString() => $"{GetType().Name}; {nameof(_writer.Position)}={_writer.Position}; {nameof(_writer.Length)}={_writer.Length}";
  public void Write(Type type)
  {
    // Written here although the matching reader does not read it; BinaryTypeReader consumes this
    // marker and then delegates to that reader.
    _writer.WriteByte((byte)CommonTypeId.Exception);
    if (ExceptionTypeMap.TryGetId(type, out ExceptionTypeId typeId))
    {
      _writer.WriteByte((byte)typeId);
    }
    else
    {
      string typeString = TextSerializerTypeHelper.TypeToString(type);
      _writer.WriteByte((byte)ExceptionTypeId.Unknown);
      _writer.WriteString(typeString);
    }
  }
  private readonly BinaryDataWriter _writer;
}
