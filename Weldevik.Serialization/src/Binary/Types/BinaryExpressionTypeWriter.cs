/*
 * Encodes expression types after the Expression marker as one of three forms: a mapped id;
 * Expression<T> with its argument written through the parent type writer; or Unknown with a
 * type-name string.
 */
using Weldevik.IO;
using Weldevik.Serialization.Utils;
using System;
using System.Linq.Expressions;

namespace Weldevik.Serialization.Binary.Types;

internal class BinaryExpressionTypeWriter
{
  public BinaryExpressionTypeWriter(BinaryTypeWriter typeWriter)
  {
    _typeWriter = typeWriter;
    _writer = typeWriter.Writer;
  }

  public override string ToString() => $"{GetType().Name}; {nameof(_writer.Position)}={_writer.Position}; {nameof(_writer.Length)}={_writer.Length}";
  public void Write(Type type)
  {
    _writer.WriteByte((byte)CommonTypeId.Expression);

    // Mapped ids are tried first, so known expression types never take the generic branch.
    if (ExpressionTypeMap.TryGetId(type, out ExpressionTypeId typeId))
    {
      _writer.WriteByte((byte)typeId);
    }
    else if (type.IsGenericType &&
      (type.GetGenericTypeDefinition() == typeof(Expression<>) ||
        type.IsSubclassOfGenericType(typeof(Expression<>))))
    {
      _writer.WriteByte((byte)ExpressionTypeId.ExpressionT);
      // Only the first generic argument is kept, and the reader rebuilds Expression<> from it, so
      // a derived generic type is read back as Expression<T>.
      _typeWriter.Write(type.GenericTypeArguments[0]);
    }
    else
    {
      string typeString = TextSerializerTypeHelper.TypeToString(type);
      _writer.WriteByte((byte)ExpressionTypeId.Unknown);
      _writer.WriteString(typeString);
    }
  }

  private readonly BinaryTypeWriter _typeWriter;
  private readonly BinaryDataWriter _writer;
}
