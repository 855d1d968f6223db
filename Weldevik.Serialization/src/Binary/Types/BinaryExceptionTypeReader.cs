/*
 * Decodes an exception type from a one-byte map id, falling back to a type-name string when the id
 * is not mapped.
 */
using Weldevik.IO;
using Weldevik.Serialization.Utils;
using System;

namespace Weldevik.Serialization.Binary.Types;

internal class BinaryExceptionTypeReader
{
  public BinaryExceptionTypeReader(BinaryDataReader reader) => _reader = reader;
  public override string ToString() => $"{GetType().Name}; {nameof(_reader.Position)}={_reader.Position}; {nameof(_reader.Length)}={_reader.Length}";
  /// <summary>
  /// Expects the Exception marker byte to have been consumed already by the caller.
  /// </summary>
  public Type Read() => ExceptionTypeMap.TryGetType(
    (ExceptionTypeId)_reader.ReadByte(), out Type type)
      ? type : TextSerializerTypeHelper.StringToType(_reader.ReadString());
  private readonly BinaryDataReader _reader;
}
