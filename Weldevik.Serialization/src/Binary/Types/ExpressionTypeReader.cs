/*
 * Reads an expression type from a one-byte expression id: a mapped id resolves directly, the
 * generic Expression<TDelegate> id reads its delegate type through the owning TypeReader, and any
 * other id is followed by a type name string.
 */
using System;
using System.Linq.Expressions;
using Weldevik.IO;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Binary.Types;

internal class ExpressionTypeReader
{
    private readonly TypeReader _typeReader;
    private readonly DataReader _reader;

    public ExpressionTypeReader(TypeReader typeReader) {
        _typeReader = typeReader;
        _reader = _typeReader.DataReader;
    }

    public override string ToString() => $"{GetType().Name}; {nameof(_reader.Position)}={_reader.Position}; {nameof(_reader.Length)}={_reader.Length}";

    public Type Read() {
        var typeId = (ExpressionTypeId)_reader.ReadByte();
        if (ExpressionTypeMap.TryGetType(typeId, out var result))
            return result;

        if (typeId == ExpressionTypeId.ExpressionT) {
            // Going back through TypeReader lets the delegate type use the full common-type
            // encoding, including nested generic arguments.
            var delegateType = _typeReader.Read();
            return typeof(Expression<>).MakeGenericType(delegateType!);
        }
        var typeString = _reader.ReadString();
        return TextSerializerTypeHelper.StringToType(typeString);
    }
}
