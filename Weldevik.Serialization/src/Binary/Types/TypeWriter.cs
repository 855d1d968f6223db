/*
 * Encodes a type as a one-byte common type id plus whatever that id needs: generic arguments, an
 * array element type, an expression or exception sub-encoding, or a type name string. The checks
 * run from exact map lookups to broad assignability tests, so their order decides the id, and
 * generic arguments and array elements recurse into Write.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.IO;
using Weldevik.Internal;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Binary.Types;

internal class TypeWriter
{
    private readonly DataWriter _writer;
    private readonly Dictionary<Type, string> _typeToStringMap;

    private readonly Lazy<ExpressionTypeWriter> _expressionTypeWriter;
    private readonly Lazy<ExceptionTypeWriter> _exceptionTypeWriter;

    public DataWriter DataWriter => _writer;

    public TypeWriter(DataWriter writer)
    {
        _writer = writer;
        _typeToStringMap = new Dictionary<Type, string>();

        _expressionTypeWriter = new Lazy<ExpressionTypeWriter>(() => new ExpressionTypeWriter(this));
        _exceptionTypeWriter = new Lazy<ExceptionTypeWriter>(() => new ExceptionTypeWriter(_writer));
    }

    public override string ToString() => $"{GetType().Name}; {nameof(_writer.Position)}={_writer.Position}; {nameof(_writer.Length)}={_writer.Length}";

    public void Write(Type? type)
    {
        // A null type becomes the VoidAsNull id, which TypeReader.Read turns back into null.
        if (type == null)
        {
            _writer.WriteByte((byte)CommonTypeId.VoidAsNull);
            return;
        }
        if (type == typeof(DBNull))
        {
            _writer.WriteByte((byte)CommonTypeId.DBNull);
            return;
        }

        if (CommonTypeMap.TryGetTypeId(type, out var typeId))
        {
            _writer.WriteByte((byte)typeId);
            return;
        }
        // An unmapped generic definition returns false and falls through, for example to the
        // Expression or Exception checks or to a name string.
        if (type.IsGenericType && TryWriteGenericType(type))
            return;

        // Matches Type and any subclass, so a runtime type object is written with this single id
        // and read back as typeof(Type).
        if (typeof(Type).IsAssignableFrom(type))
        {
            _writer.WriteByte((byte)CommonTypeId.Type);
            return;
        }

        if (SerializationHelper.IsOneDimensionalArray(type))
        {
            _writer.WriteByte((byte)CommonTypeId.Array);
            // The element type is written recursively, so a jagged array repeats the array id once
            // per level before the innermost element type.
            Write(type.GetElementType());
            return;
        }

        // Reflection members keep only their member kind; a concrete runtime subclass is written
        // with the base kind's id.
        if (typeof(EventInfo).IsAssignableFrom(type))
        {
            _writer.WriteByte((byte)CommonTypeId.EventInfo);
            return;
        }
        if (typeof(FieldInfo).IsAssignableFrom(type))
        {
            _writer.WriteByte((byte)CommonTypeId.FieldInfo);
            return;
        }
        if (typeof(PropertyInfo).IsAssignableFrom(type))
        {
            _writer.WriteByte((byte)CommonTypeId.PropertyInfo);
            return;
        }
        if (typeof(MethodInfo).IsAssignableFrom(type))
        {
            _writer.WriteByte((byte)CommonTypeId.MethodInfo);
            return;
        }
        if (typeof(ConstructorInfo).IsAssignableFrom(type))
        {
            _writer.WriteByte((byte)CommonTypeId.ConstructorInfo);
            return;
        }

        if (typeof(Expression).IsAssignableFrom(type))
        {
            _expressionTypeWriter.Value.Write(type);
            return;
        }
        if (typeof(Exception).IsAssignableFrom(type))
        {
            _exceptionTypeWriter.Value.Write(type);
            return;
        }

        // Custom type; typically serialized as string
        var typeString = _typeToStringMap.GetOrAdd(type, SerializationHelper.TypeToString(type));
        _writer.WriteByte((byte)CommonTypeId.EncodedAsString);
        _writer.WriteString(typeString);
    }

    private bool TryWriteGenericType(Type type)
    {
        // An open definition is looked up as is and a closed type by its definition, so both forms
        // share one id.
        if (!CommonTypeMap.TryGetGenericTypeId(type.IsGenericTypeDefinition ? type : type.GetGenericTypeDefinition(), out var typeId))
            return false;

        _writer.WriteByte((byte)typeId);
        // Open definitions are written with argument count 0, which TypeReader.ReadGenericType
        // reads back as the definition itself.
        if (type.IsGenericTypeDefinition)
            _writer.WritePackedInt32(0);
        else
        {
            var typeArguments = type.GenericTypeArguments;
            _writer.WritePackedInt32(typeArguments.Length);
            foreach (var typeArgument in typeArguments)
                Write(typeArgument);
        }

        return true;
    }
}
