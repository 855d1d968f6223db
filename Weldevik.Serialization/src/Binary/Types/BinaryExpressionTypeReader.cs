/*
 * Decodes expression types from one of three forms: a mapped id; an Expression<T> id followed by a
 * recursively read argument type; or a type-name string.
 */
using Weldevik.IO;
using Weldevik.Serialization.Utils;
using System;
using System.Linq.Expressions;

namespace Weldevik.Serialization.Binary.Types;

internal class BinaryExpressionTypeReader
{
  public BinaryExpressionTypeReader(BinaryTypeReader typeReader)
  {
    _typeReader = typeReader;
    // Shares the parent's data reader, so the nested Read on the parent continues at the same
    // stream position.
    _reader = _typeReader.Reader;
  }

  public override string ToString() => $"{GetType().Name}; {nameof(_reader.Position)}={_reader.Position}; {nameof(_reader.Length)}={_reader.Length}";
  public Type Read()
  {
    ExpressionTypeId expressionTypeId = (ExpressionTypeId)_reader.ReadByte();
    if (ExpressionTypeMap.TryGetType(expressionTypeId, out Type type))
    {
      return type;
    }
    else if (expressionTypeId == ExpressionTypeId.ExpressionT)
    {
      // For example, Expression<Func<int>> yields Func<int> here, which becomes the T of
      // Expression<T>.
      Type expressionType = _typeReader.Read();
      Type expression = typeof(Expression<>).MakeGenericType(expressionType);
      return expression;
    }
    else
    {
      return TextSerializerTypeHelper.StringToType(_reader.ReadString());
    }
  }

  private readonly BinaryTypeReader _typeReader;
  private readonly BinaryDataReader _reader;
}
