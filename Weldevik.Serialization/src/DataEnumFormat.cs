namespace Weldevik.Serialization;

/// <summary>
/// Represents the format of enumeration data.
/// </summary>
public enum DataEnumFormat
{
    /// <summary>
    /// Specifies that enum should be stored as its numeric value.
    /// </summary>
    Number = 0,

    /// <summary>
    /// Specifies that enum should be stored as its string representation.
    /// </summary>
    String
}
