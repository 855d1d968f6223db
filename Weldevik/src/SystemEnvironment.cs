namespace Weldevik;

/// <summary>
/// Describes the machine the code runs on.
/// </summary>
public static class SystemEnvironment
{
    /// <summary>
    /// Gets the byte order of this machine.
    /// </summary>
    public static Endianness Endianness { get; } = BitConverter.IsLittleEndian ? Endianness.LittleEndian : Endianness.BigEndian;
}
