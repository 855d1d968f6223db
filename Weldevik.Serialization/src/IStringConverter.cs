namespace Weldevik.Serialization;

/// <summary>
/// Represents the interface of the object that can convert a value to and from string.
/// </summary>
public interface IStringConverter
{
    /// <summary>
    /// Gets the conversion type.
    /// </summary>
    public Type Type { get; }

    /// <summary>
    /// Converts the string to the specified value.
    /// </summary>
    /// <param name="value">The string.</param>
    public object? FromString(string value);

    /// <summary>
    /// Converts the specified value to string.
    /// </summary>
    /// <param name="value">The value.</param>
    public string ToString(object? value);
}
