using System;
using System.IO;
using System.Text;
using Weldevik.Diagnostics;

namespace Weldevik.Serialization;
public abstract class TextSerializer : Serializer
{
    private readonly Encoding _encoding;

    /// <summary>
    /// Deserialize from a <see cref="TextReader"/> which is text reader or string reader.
    /// </summary>
    /// <remarks>
    /// The <paramref name="textReader"/> parameter is not a stream, it can be a string reader which is from an existing string in memory.
    /// </remarks>
    protected abstract object ReadCore(Type type, TextReader textReader);
    /// <summary>
    /// Serialize and write to the <see cref="TextWriter"/> which is text writer or string writer.
    /// </summary>
    /// <remarks>
    /// The <paramref name="textWriter"/> parameter is not a stream, it can be a string writer to write to an existing string in memory.
    /// </remarks>
    protected abstract void WriteCore(Type type, TextWriter textWriter, object instance);


    protected TextSerializer(Encoding encoding)
    {
        _encoding = (encoding ?? Encoding.UTF8);
    }

    /// <summary>
    /// Deserialize from specified string to instance of specified type.
    /// </summary>
    /// <param name="text">The string to be deserialized.</param>
    /// <returns>The deserialized instance.</returns>
    public T ReadFromString<T>(string text)
    {
        return (T)ReadFromString(typeof(T), text);
    }

    /// <summary>
    /// Deserialize from specified string to instance of specified type.
    /// </summary>
    /// <param name="type">The specified type of deserialized instance.</param>
    /// <param name="text">The string to be deserialized.</param>
    /// <returns>The deserialized instance.</returns>
    public object ReadFromString(Type type, string text)
    {
        Checks.CheckArgNotNull(type, "type");
        Checks.CheckArgNotNull(text, "text");

        using (StringReader reader = new StringReader(text))
        {
            return ReadCore(type, reader);
        }
    }

    /// <summary>
    /// Serialize the specified instance, and then convert to string representation.
    /// </summary>
    /// <typeparam name="T">The type of instance to serialize.</typeparam>
    /// <param name="instance">The instance to serialize.</param>
    /// <returns>The string representation of serialization result.</returns>
    public string WriteToString<T>(T instance)
    {
        return WriteToString(typeof(T), instance);
    }

    /// <summary>
    /// Serialize the specified instance according type, and then convert to string representation.
    /// </summary>
    /// <param name="type">The specified type to serialize instance.</param>
    /// <param name="instance">The instance to serialize.</param>
    /// <returns>The string representation of serialization result.</returns>
    public string WriteToString(Type type, object instance)
    {
        Checks.CheckArgNotNull(type, "type");

        using (StringWriter writer = new StringWriter())
        {
            WriteCore(type, writer, instance);
            return writer.ToString();
        }
    }

    protected sealed override object ReadCore(Stream stream, Type type)
    {
        using (StreamReader streamReader = new StreamReader(stream, _encoding, leaveOpen: true))
        {
            return ReadCore(type, streamReader);
        }
    }

    protected sealed override void WriteCore(Stream stream, Type type, object instance)
    {
        using (StreamWriter streamWriter = new StreamWriter(stream, _encoding, leaveOpen: true))
        {
            WriteCore(type, streamWriter, instance);
        }
    }
}
