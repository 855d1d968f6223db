/*
 * Encodes a Type as a one-byte CommonTypeId, followed by extra data for some kinds. Generic types
 * add an argument count and each argument, one-dimensional arrays add their element type, and
 * unmatched types add a type string. Write tries the cases in a fixed order and stops at the first
 * match, recursing into generic arguments and element types. Expression and exception types are
 * handed to helper writers, which are created on first use.
 */
using System;
using System.Collections.Generic;
using Weldevik.IO;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Binary.Types;

/// <summary>
/// Serializes types to the <see cref="DataWriter"/>.
/// </summary>
internal class TypeWriter
{
    private readonly DataWriter _writer;
    /// <summary>
    /// Holds the type string written for each custom type, keyed by that type.
    /// </summary>
    private readonly Dictionary<Type, String> _typeToStringMap;

    private readonly Lazy<ExpressionTypeWriter> _expressionTypeWriter;
    private readonly Lazy<ExceptionTypeWriter> _exceptionTypeWriter;

    /// <summary>
    /// Initializes a new instance of the <see cref="TypeWriter"/> class with the specified binary data writer.
    /// </summary>
    public TypeWriter(DataWriter writer)
    {
        _writer = writer;
        _typeToStringMap = new Dictionary<Type, String>();

        // The expression writer receives this TypeWriter so it can write nested types through it,
        // while the exception writer receives only the raw DataWriter.
        _expressionTypeWriter = new Lazy<ExpressionTypeWriter>(() => new ExpressionTypeWriter(this));
        _exceptionTypeWriter = new Lazy<ExceptionTypeWriter>(() => new ExceptionTypeWriter(_writer));
    }

    /// <summary>
    /// Gets the underlying <see cref="DataWriter"/> of this type writer.
    /// </summary>
    public DataWriter DataWriter => _writer;

    /// <inheritdoc />
    public override String ToString()
    {
        return $"{GetType().Name}; {nameof(_writer.Position)}={_writer.Position}; {nameof(_writer.Length)}={_writer.Length}";
    }

    #region Write

    /// <summary>
    /// Writes the specified type.
    /// </summary>
    /// <param name="type">The type to be written.</param>
    public void Write(Type type)
    {
        if (type == null)
        {
            _writer.WriteByte((Byte)CommonTypeId.Null);
            return;
        }

        if (type == typeof(DBNull))
        {
            _writer.WriteByte((Byte)CommonTypeId.Dbnull);
            return;
        }

        // The common map is checked before the generic, array and reflection branches, so any type
        // it lists is written as that single id.
        if (CommonTypeMap.TryGetTypeId(type, out CommonTypeId typeId))
        {
            _writer.WriteByte((Byte)typeId);
            return;
        }

        // When the generic definition is not in the map, TryWriteGenericType writes nothing and
        // the later branches, down to the custom string, still apply.
        if (type.IsGenericType && TryWriteGenericType(type))
        {
            return;
        }

        // Any type derived from Type is written as the Type id alone, with no further detail.
        if (typeof(Type).IsAssignableFrom(type))
        {
            _writer.WriteByte((Byte)CommonTypeId.Type);
            return;
        }

        if (type.IsOneDimensionalArray())
        {
            _writer.WriteByte((Byte)CommonTypeId.Array);
            // An Int32[] that is not in the common map is written as the Array id followed by
            // Int32's own encoding.
            Write(type.GetElementType());
            return;
        }

        if (typeof(System.Reflection.EventInfo).IsAssignableFrom(type))
        {
            _writer.WriteByte((Byte)CommonTypeId.TypeEventInfo);
            return;
        }

        if (typeof(System.Reflection.FieldInfo).IsAssignableFrom(type))
        {
            _writer.WriteByte((Byte)CommonTypeId.TypeFieldInfo);
            return;
        }

        if (typeof(System.Reflection.PropertyInfo).IsAssignableFrom(type))
        {
            _writer.WriteByte((Byte)CommonTypeId.TypePropertyInfo);
            return;
        }

        if (typeof(System.Reflection.MethodInfo).IsAssignableFrom(type))
        {
            _writer.WriteByte((Byte)CommonTypeId.TypeMethodInfo);
            return;
        }

        if (typeof(System.Reflection.ConstructorInfo).IsAssignableFrom(type))
        {
            _writer.WriteByte((Byte)CommonTypeId.TypeConstructorInfo);
            return;
        }

        if (typeof(System.Linq.Expressions.Expression).IsAssignableFrom(type))
        {
            _expressionTypeWriter.Value.Write(type);
            return;
        }

        if (typeof(Exception).IsAssignableFrom(type))
        {
            _exceptionTypeWriter.Value.Write(type);
            return;
        }

        // A type that matches none of the earlier branches is written as the Custom id followed by
        // the string from TypeToString.
        String typeString = _typeToStringMap.GetOrAdd(type, type.TypeToString());
        _writer.WriteByte((Byte)CommonTypeId.Custom);
        _writer.WriteString(typeString);
    }

    private Boolean TryWriteGenericType(Type type)
    {
        // Closed generic types are looked up by their definition, so every closed form of one
        // definition shares the same id.
        if (!CommonTypeMap.TryGetGenericTypeId(type.IsGenericTypeDefinition ? type : type.GetGenericTypeDefinition(), out CommonTypeId typeId))
        {
            return false;
        }

        _writer.WriteByte((Byte)typeId);

        if (type.IsGenericTypeDefinition)
        {
            // An open definition is written with an argument count of 0 and no arguments.
            _writer.WritePackedInt32(0);
        }
        else
        {
            Type[] genericArguments = type.GenericTypeArguments;
            // A closed type with two arguments writes its id, the packed count 2, and then each
            // argument recursively; an argument can itself be generic or an array.
            _writer.WritePackedInt32(genericArguments.Length);

            foreach (Type genericArgument in genericArguments)
            {
                Write(genericArgument);
            }
        }

        return true;
    }

    #endregion
}
