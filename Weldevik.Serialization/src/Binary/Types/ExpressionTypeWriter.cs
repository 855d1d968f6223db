/*
 * Writes a marker byte and then one of three encodings for an expression type: a mapped one-byte
 * id, an Expression<T> id followed by T through the shared TypeWriter, or an Unknown id and the
 * type's text name.
 */
using System;
using System.Linq.Expressions;
using Weldevik.IO;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Binary.Types;

internal class ExpressionTypeWriter
{
    private readonly TypeWriter _typeWriter;
    private readonly DataWriter _writer;

    public ExpressionTypeWriter(TypeWriter typeWriter) {
        _typeWriter = typeWriter;
        // Sharing the TypeWriter's DataWriter keeps the nested type output in one stream.
        _writer = typeWriter.DataWriter;
    }

    public override string ToString() => $"{GetType().Name}; {nameof(_writer.Position)}={_writer.Position}; {nameof(_writer.Length)}={_writer.Length}";

    public void Write(Type type) {
        _writer.WriteByte(0xFA);
        // A mapped id wins over the generic check below.
        if (ExpressionTypeMap.TryGetId(type, out var typeId)) {
            _writer.WriteByte((byte)typeId);
        }
        else if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Expression<>) || type.IsSubclassOfGenericType(typeof(Expression<>)))) {
            _writer.WriteByte((byte)ExpressionTypeId.ExpressionT);
            _typeWriter.Write(type.GenericTypeArguments[0]);
        }
        else {
            var typeString = TextSerializerTypeHelper.TypeToString(type);
            _writer.WriteByte((byte)ExpressionTypeId.Unknown);
            _writer.WriteString(typeString);
        }
    }
}
