namespace Weldevik.Serialization;

/// <summary>
/// Represents the interface of the object that can convert value to and from byte array.
/// </summary>
public interface IByteArrayConverter
{
    /// <summary>
    /// Gets the conversion type.
    /// </summary>
    public Type Type { get; }

    /// <summary>
    /// Converts byte array to the specified value.
    /// </summary>
    /// <param name="value">Byte array.</param>
    public object? FromByteArray(byte[] value);

    /// <summary>
    /// Converts the specified value to byte array.
    /// </summary>
    /// <param name="value">The value.</param>
    public byte[] ToByteArray(object? value);
}
