namespace Weldevik
{
    /// <summary>
    /// Specifies byte order, also known as endianness, in which data is stored in this computer architecture.
    /// </summary>
    public enum Endianness
    {
        /// <summary>
        /// Specifies that data stored in little-endian order. The least significant
        /// byte is stored first in memory.
        /// </summary>
        LittleEndian = 0,
        
        /// <summary>
        /// Specifies that data is stored in big-endian order. The most significant
        /// byte is stored first in memory.
        /// </summary>
        BigEndian
    }
}

namespace Weldevik.Conversion
{
    /// <summary>
    /// Determines text-encoding format when converting between a byte
    /// array and string.
    /// </summary>
    public enum ByteArrayTextFormat
    {
        /// <summary>
        /// Base64 encoding (default); for example: SGVsbG8gV29ybGQ=.
        /// </summary>
        Base64 = 0,
        
        /// <summary>
        /// Hexadecimal encoding; for example: 48656C6C6F20576F726C64.
        /// </summary>
        Hex
    }

    /// <summary>
    /// Specifies the data type and conversion system when
    /// converting a number from a type to another.
    /// </summary>
    public enum NumericMode
    {
        /// <summary>
        /// Specifies the conversion type of a number to its underlying type
        /// as truncation, for example: 4.2 (double) to 4 (int)—if overflow causes an exception to be raised;
        /// default behavior.
        /// </summary>
        Truncating = 0,

        /// <summary>
        /// Specifies the conversion type of a number to its underlying type as saturation,
        /// for exampple: float.MaxValue to int.MaxValue—if overflow happens.
        /// </summary>
        Saturating,
        
        /// <summary>
        /// Specifies the conversion type of a number to its underlying type as checked,
        /// for example: 2.5 (float) to 2 (int)—if overflow causes an exception to be raised.
        /// </summary>
        Checked,
    }

    /// <summary>
    /// Determines the text format used when converting between a time zone info and string.
    /// </summary>
    public enum TimeZoneInfoFormat
    {
        /// <summary>
        /// Serialized string; this is the default value.
        /// </summary>
        SerializedString = 0,
        
        /// <summary>
        /// Time zone Id; for example: Pacific Standard Time.
        /// </summary>
        Id,
    }
}
