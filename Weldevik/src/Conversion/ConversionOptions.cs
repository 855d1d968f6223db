using Weldevik.Diagnostics;
using Weldevik.Internal;
using System.Globalization;

namespace Weldevik.Conversion;

/// <summary>
/// An extended conversion options used for convertion from type to another.
/// <para>
/// Whenever a property is specified only, then type converters of related types
/// will check to use them; otherwise, default type converters' values will be
/// supplied.
/// </para>
/// </summary>
public class ConversionOptions
{
    #region .ctors
    
    /// <summary>
    /// Initializes a new instance of <see cref="ConversionOptions"/>.
    /// </summary>
    public ConversionOptions()
    {
        // Every constructor chains to this one, so each starts from the documented defaults and
        // then overrides only the arguments it takes.
        Reset();
    }
    
    public ConversionOptions(string format) : this()
    {
        Format = format;
    }
    
    public ConversionOptions(IFormatProvider formatProvider) : this()
    {
        FormatProvider = formatProvider;
    }
    
    public ConversionOptions(string format, IFormatProvider formatProvider) : this()
    {
        Format = format;
        FormatProvider = formatProvider;
    }

    public ConversionOptions(IFormatProvider formatProvider, NumberStyles numberStyles) : this()
    {
        FormatProvider = formatProvider;
        NumberStyles = numberStyles;
    }

    public ConversionOptions(string format, IFormatProvider formatProvider, NumberStyles numberStyles) : this()
    {
        Format = format;
        FormatProvider = formatProvider;
        NumberStyles = numberStyles;
    }

    public ConversionOptions(IFormatProvider formatProvider, DateTimeStyles dateTimeStyles) : this()
    {
        FormatProvider = formatProvider;
        DateTimeStyles = dateTimeStyles;
    }

    public ConversionOptions(string format, IFormatProvider formatProvider, DateTimeStyles dateTimeStyles) : this()
    {
        Format = format;
        FormatProvider = formatProvider;
        DateTimeStyles = dateTimeStyles;
    }

    public ConversionOptions(Endianness endianness) : this()
    {
        // Enum arguments are checked for a defined value before being stored, so the numeric-mode
        // and format switches in converters never see an out-of-range cast value.
        Checks.CheckArgIsDefined(endianness, nameof(endianness));
        Endianness = endianness;
    }
    
    public ConversionOptions(Endianness endianness, NumericMode numericMode) : this()
    {
        Checks.CheckArgIsDefined(endianness, nameof(endianness));
        Checks.CheckArgIsDefined(numericMode, nameof(numericMode));
        
        Endianness = endianness;
        NumericMode = numericMode;
    }
    
    public ConversionOptions(NumericMode numericMode) : this()
    {
        Checks.CheckArgIsDefined(numericMode, nameof(numericMode));
        NumericMode = numericMode;
    }

    public ConversionOptions(ByteArrayTextFormat byteArrayTextFormat) : this()
    {
        Checks.CheckArgIsDefined(byteArrayTextFormat, nameof(byteArrayTextFormat));
        ByteArrayTextFormat = byteArrayTextFormat;
    }

    public ConversionOptions(TimeZoneInfoFormat timeZoneInfoFormat) : this()
    {
        Checks.CheckArgIsDefined(timeZoneInfoFormat, nameof(timeZoneInfoFormat));
        TimeZoneInfoFormat = timeZoneInfoFormat;
    }
    #endregion
    
    #region Props
    
    /// <summary>
    /// Gets or sets a custom format to use, such as: "yyyy-MM-dd".<br/>
    /// Default value is null.
    /// </summary>
    public string? Format { get; set; }
    
    /// <summary>
    /// Gets or sets a custom format provider to use on formatting data, for example:
    /// formatting date and times.<br/>
    /// Default value is null.
    /// </summary>
    public IFormatProvider? FormatProvider { get; set; }

    /// <summary>
    /// Gets or set the endianness on converting data, for example: 16 or 32 bit integer.<br/>
    /// Default value is <see cref="SystemEnvironment.Endianness"/>.
    /// </summary>
    public Endianness Endianness { get; set; }
    
    /// <summary>
    /// Gets or sets the numeric mode on converting data, for example: converting a float to int.<br/>
    /// Default value is <see cref="NumericMode.Truncating"/>.
    /// </summary>
    public NumericMode NumericMode { get; set; }
    
    /// <summary>
    /// Gets or sets number styles to when parsing a string as number.<br/>
    /// Default value is <see cref="NumberStyles.Any"/>.
    /// </summary>
    public NumberStyles NumberStyles { get; set; }
    
    /// <summary>
    /// Gets or sets date and time conversion type when parsing from a string to <see cref="DateTime"/>
    /// and <see cref="DateTimeOffset"/>.<br/>
    /// Default value is <see cref="DateTimeStyles.AllowWhiteSpaces"/>.
    /// </summary>
    public DateTimeStyles DateTimeStyles { get; set; }
    
    /// <summary>
    /// Gets or sets byte array conversion type when parsing from a string to an array of bytes.<br/>
    /// Default value is <see cref="ByteArrayTextFormat.Base64"/>.
    /// </summary>
    public ByteArrayTextFormat ByteArrayTextFormat { get; set; }
    
    /// <summary>
    /// Gets or sets time zone format when converting from a string to time zone info.<br/>
    /// Default value is <see cref="TimeZoneInfoFormat.SerializedString"/>.
    /// </summary>
    public TimeZoneInfoFormat TimeZoneInfoFormat { get; set; }
    #endregion

    /// <summary>
    /// Truncating has no flag of its own; it is the case where neither Checked nor Saturating is
    /// true.
    /// </summary>
    internal bool Checked => NumericMode == NumericMode.Checked;
    internal bool Saturating => NumericMode == NumericMode.Saturating;
    
    /// <summary>
    /// Puts every property back to its documented default; the defaults live only here, so a new
    /// property must be reset here too.
    /// </summary>
    public void Reset()
    {
        Format = null;
        FormatProvider = null;
        // Follows the byte order of the running machine, so the same options can produce different
        // bytes on little- and big-endian hosts.
        Endianness = SystemEnvironment.Endianness;
        NumericMode = NumericMode.Truncating;
        NumberStyles = NumberStyles.Any;
        DateTimeStyles = DateTimeStyles.AllowWhiteSpaces;
        ByteArrayTextFormat = ByteArrayTextFormat.Base64;
        TimeZoneInfoFormat = TimeZoneInfoFormat.SerializedString;
    }

    /// <summary>
    /// This shared instance is mutable; a caller that changes it alters the defaults for every
    /// later user of it.
    /// </summary>
    internal static readonly ConversionOptions Default = new();
}
