/*
 * Writes an exception type as a leading marker byte, then either its mapped exception id or the
 * Default id followed by the type name string.
 */
using System;
using Weldevik.IO;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Binary.Types;

internal class ExceptionTypeWriter
{
    private readonly DataWriter _writer;

    public ExceptionTypeWriter(DataWriter writer) {
        _writer = writer;
    }

    public override string ToString() => $"{GetType().Name}; {nameof(_writer.Position)}={_writer.Position}; {nameof(_writer.Length)}={_writer.Length}";

    public void Write(Type type) {
        _writer.WriteByte(0xFB);
        // A mapped exception type costs one byte after the marker; any other type carries its full
        // type name.
        if (ExceptionTypeMap.TryGetId(type, out var id)) {
            _writer.WriteByte((byte)id);
        }
        else {
            var typeString = TextSerializerTypeHelper.TypeToString(type);
            _writer.WriteByte((byte)ExceptionTypeId.Default);
            _writer.WriteString(typeString);
        }
    }
}
