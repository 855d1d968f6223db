/*
 * Reads an exception type as a one-byte id looked up in the exception type map; an id with no
 * mapped type is followed by a type name string.
 */
using System;
using Weldevik.IO;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Binary.Types;

internal class ExceptionTypeReader
{
    private readonly DataReader _reader;

    public ExceptionTypeReader(DataReader reader) {
        _reader = reader;
    }

    public override string ToString() => $"{GetType().Name}; {nameof(_reader.Position)}={_reader.Position}; {nameof(_reader.Length)}={_reader.Length}";

    public Type Read() {
        // TypeReader.Read has already consumed the leading type byte, so this byte is the
        // exception id itself.
        if (ExceptionTypeMap.TryGetType((ExceptionTypeId)_reader.ReadByte(), out var type))
            return type;
        // Custom exception type, serialized as string
        var typeString = _reader.ReadString();
        return TextSerializerTypeHelper.StringToType(typeString);
    }
}
