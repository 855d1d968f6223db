/*
 * Tests Converter. Its generic Convert and TryConvert take the destination type first and the
 * source type second, and the Type-based overloads follow the same order. ConversionOptions
 * carries the culture, format, number styles, endianness, byte-array text format and a NumericMode
 * that decides what out-of-range numbers become. Convert throws on failure, while TryConvert
 * returns false with a default result.
 */
using System.Globalization;
using System.Net;
using System.Numerics;
using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Tests.Core;

public class ConversionTests
{
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Builds options that differ from the defaults only in NumericMode.
    /// </summary>
    private static ConversionOptions Mode(NumericMode mode) => new() { NumericMode = mode };

    [Fact]
    public void Convert_ParsesAndFormatsNumbers()
    {
        Assert.Equal(42, Converter.Convert<int, string>("42"));
        Assert.Equal("42", Converter.Convert<string, int>(42));
    }

    [Fact]
    public void Convert_UsesFormatProviderStylesAndEndianness()
    {
        // The German culture writes the decimal separator as a comma.
        Assert.Equal("1,5", Converter.Convert<string, double>(1.5, new ConversionOptions(new CultureInfo("de-DE"))));
        Assert.Equal("2020-01-02", Converter.Convert<string, DateTime>(new DateTime(2020, 1, 2), new ConversionOptions("yyyy-MM-dd", Inv)));
        // HexNumber reads "FF" as 15 * 16 + 15 = 255.
        Assert.Equal(255, Converter.Convert<int, string>("FF", new ConversionOptions(Inv, NumberStyles.HexNumber)));
        // Big-endian puts the most significant byte first, so 0x0102 in four bytes is 0, 0, 1, 2.
        Assert.Equal(new byte[] { 0, 0, 1, 2 }, Converter.Convert<byte[], int>(0x0102, new ConversionOptions { Endianness = Endianness.BigEndian }));
        Assert.Equal(0x0102, Converter.Convert<int, byte[]>([0, 0, 1, 2], new ConversionOptions { Endianness = Endianness.BigEndian }));
        // Enum names are matched without regard to case.
        Assert.Equal(DayOfWeek.Friday, Converter.Convert(typeof(DayOfWeek), typeof(string), "friday"));
        Assert.Equal(IPAddress.Loopback, Converter.Convert<IPAddress, string>("127.0.0.1"));
        Assert.Equal("AQI=", Converter.Convert<string, byte[]>([1, 2]));
        // The hex format reads two characters per byte, "01" and "02".
        Assert.Equal(new byte[] { 1, 2 }, Converter.Convert<byte[], string>("0102", new ConversionOptions { ByteArrayTextFormat = ByteArrayTextFormat.Hex }));
    }

    [Fact]
    public void Convert_NullAndAssignableValuesPassWithoutConverter()
    {
        // Null becomes the destination's default value: 0 for int and null for int?.
        Assert.Equal(0, Converter.Convert<int, string>(null));
        Assert.Null(Converter.Convert(typeof(int?), typeof(string), null));
        Assert.Equal(DBNull.Value, Converter.Convert(typeof(DBNull), typeof(object), DBNull.Value));
        object boxed = 5;
        // A value already assignable to the destination comes back as the very same boxed
        // instance.
        Assert.Same(boxed, Converter.Convert(typeof(object), typeof(int), boxed));
    }

    [Fact]
    public void TryConvert_ReportsFailureAndConvertThrowsWithQuotedTypes()
    {
        Assert.False(Converter.TryConvert<int, string>("x", out var result));
        Assert.Equal(0, result);
        // There is no conversion from byte[] to Complex, and TryConvert reports that as false.
        Assert.False(Converter.TryConvert<Complex, byte[]>(new byte[2], out _));
        var ex = Assert.Throws<InvalidCastException>(() => Converter.Convert<int, string>("x"));
        // The message quotes the value and both full type names.
        Assert.Equal("Cannot convert value \"x\" from type \"System.String\" to type \"System.Int32\".", ex.Message);
        // A plain object gives InvalidOperationException, not the InvalidCastException of a failed
        // parse.
        Assert.Throws<InvalidOperationException>(() => Converter.Convert<int, object>(new object()));
        // A value already of the destination type passes, whatever its declared source type.
        Assert.Equal("x", Converter.Convert<string, object>("x"));
    }

    [Theory]
    [InlineData(NumericMode.Checked, false, 0)]
    [InlineData(NumericMode.Saturating, true, 255)]
    [InlineData(NumericMode.Truncating, true, 44)]
    public void NumericMode_DecidesOutOfRangeResults(NumericMode mode, bool ok, int expected)
    {
        Assert.Equal(ok, Converter.TryConvert<byte, int>(300, Mode(mode), out var b));
        // 300 does not fit in a byte. Checked fails and leaves 0, Saturating clamps to 255, and
        // Truncating keeps 300 - 256 = 44.
        Assert.Equal(expected, b);
    }

    [Theory]
    [InlineData(NumericMode.Checked, false, 0UL)]
    [InlineData(NumericMode.Saturating, true, ulong.MaxValue)]
    public void Int128ToUInt64_ChecksUpperBound(NumericMode mode, bool ok, ulong expected)
    {
        // 10^20 is above ulong.MaxValue, which is about 1.8 * 10^19.
        var big = Int128.Parse("100000000000000000000");
        Assert.Equal(ok, Converter.TryConvert<ulong, Int128>(big, Mode(mode), out var result));
        Assert.Equal(expected, result);
    }

    [Theory]
    [InlineData(typeof(sbyte))]
    [InlineData(typeof(short))]
    [InlineData(typeof(int))]
    [InlineData(typeof(long))]
    [InlineData(typeof(byte))]
    [InlineData(typeof(uint))]
    [InlineData(typeof(ushort))]
    [InlineData(typeof(ulong))]
    [InlineData(typeof(UInt128))]
    [InlineData(typeof(Int128))]
    [InlineData(typeof(char))]
    public void Checked_RejectsNaNAndInfinityForIntegerTargets(Type target)
    {
        var options = Mode(NumericMode.Checked);
        Assert.False(Converter.TryConvert(target, typeof(double), double.NaN, options, out _));
        Assert.False(Converter.TryConvert(target, typeof(float), float.NaN, options, out _));
        Assert.False(Converter.TryConvert(target, typeof(float), float.PositiveInfinity, options, out _));
        Assert.False(Converter.TryConvert(target, typeof(Half), Half.NaN, options, out _));
        Assert.False(Converter.TryConvert(target, typeof(Half), Half.PositiveInfinity, options, out _));
        // Finite values still convert: Half 65 must equal int 65 converted to the same target,
        // which for char is 'A'.
        Assert.True(Converter.TryConvert(target, typeof(Half), (Half)65, options, out var finite));
        Assert.Equal(Converter.Convert(target, typeof(int), 65), finite);
    }

    [Fact]
    public void Checked_RejectsNegativeHalfInfinityForSignedTargets()
    {
        Assert.False(Converter.TryConvert<int, Half>(Half.NegativeInfinity, Mode(NumericMode.Checked), out _));
        Assert.False(Converter.TryConvert<long, Half>(Half.NegativeInfinity, Mode(NumericMode.Checked), out _));
        // Saturating clamps negative infinity to int.MinValue instead of failing.
        Assert.Equal(int.MinValue, Converter.Convert<int, Half>(Half.NegativeInfinity, Mode(NumericMode.Saturating)));
    }

    [Fact]
    public void CheckedAndSaturating_TreatLimitsRoundedUpByFloatsAsOutOfRange()
    {
        var c = Mode(NumericMode.Checked);
        // Each value is a limit after rounding to the floating type and must count as out of
        // range. For example, (float)int.MaxValue is 2^31 = 2147483648f, one more than
        // int.MaxValue. The same holds for 2^32, 2^63, 2^64, (double)UInt128.MaxValue and
        // (Half)32768, which is what short.MaxValue rounds to. -(double)decimal.MaxValue likewise
        // rounds below decimal.MinValue.
        Assert.False(Converter.TryConvert<int, float>(2147483648f, c, out _));
        Assert.False(Converter.TryConvert<uint, float>(4294967296f, c, out _));
        Assert.False(Converter.TryConvert<long, double>(9223372036854775808d, c, out _));
        Assert.False(Converter.TryConvert<ulong, double>(18446744073709551616d, c, out _));
        Assert.False(Converter.TryConvert<UInt128, double>((double)UInt128.MaxValue, c, out _));
        Assert.False(Converter.TryConvert<short, Half>((Half)32768, c, out _));
        Assert.False(Converter.TryConvert<decimal, double>(-(double)decimal.MaxValue, c, out _));
        // Saturating maps these rounded values back to the limits, so 32768 becomes 32767.
        Assert.Equal(short.MaxValue, Converter.Convert<short, Half>((Half)32768, Mode(NumericMode.Saturating)));
        Assert.Equal(decimal.MaxValue, Converter.Convert<decimal, float>((float)decimal.MaxValue, Mode(NumericMode.Saturating)));
    }

    /// <summary>
    /// The underlying type is sbyte, with members spanning -100 to 100.
    /// </summary>
    private enum Signed : sbyte { Low = -100, High = 100 }

    [Fact]
    public void UInt128ToEnum_WorksWithNegativeMembers()
    {
        Assert.False(Converter.TryConvert<Signed, UInt128>(300, Mode(NumericMode.Checked), out _));
        // Saturating gives High (100), not the sbyte limit 127, so here the clamp stops at the
        // largest member. The default options still accept 5, although no member has that value.
        Assert.Equal(Signed.High, Converter.Convert<Signed, UInt128>(300, Mode(NumericMode.Saturating)));
        Assert.Equal((Signed)5, Converter.Convert<Signed, UInt128>(5));
    }

    [Fact]
    public void StringToDateAndTime_ParsesWithoutFormatAndRoundTripsOwnOutput()
    {
        Assert.Equal(new DateTime(2020, 1, 2), Converter.Convert<DateTime, string>("2020-01-02"));
        Assert.Equal(new DateOnly(2020, 1, 2), Converter.Convert<DateOnly, string>("2020-01-02"));
        Assert.Equal(new TimeOnly(13, 45), Converter.Convert<TimeOnly, string>("13:45"));
        // The offset written in the text is kept: +02:00 gives two hours.
        Assert.Equal(TimeSpan.FromHours(2), Converter.Convert<DateTimeOffset, string>("2020-01-02T03:04:05+02:00").Offset);
        var now = new DateTime(2021, 5, 6, 7, 8, 9);
        // Text produced by the default conversion parses back to the same value.
        Assert.Equal(now, Converter.Convert<DateTime, string>(Converter.Convert<string, DateTime>(now)));
        var exact = new ConversionOptions("dd.MM.yyyy", Inv);
        Assert.Equal(new DateTime(2020, 1, 2), Converter.Convert<DateTime, string>("02.01.2020", exact));
        // Once a format is set, text in another layout no longer parses, so the format is applied
        // exactly.
        Assert.False(Converter.TryConvert<DateTime, string>("2020-01-02", exact, out _));
    }

    [Fact]
    public void Convert_BetweenNumericKinds()
    {
        // 12.9 becomes 12, so the fraction is dropped, not rounded.
        Assert.Equal(new BigInteger(12), Converter.Convert<BigInteger, double>(12.9));
        Assert.Equal(12.5m, Converter.Convert<decimal, string>("12.5", new ConversionOptions(Inv)));
        Assert.Equal(new Complex(3, 0), Converter.Convert<Complex, int>(3));
        Assert.Equal('A', Converter.Convert<char, int>(65));
        // Any nonzero number, such as 2, converts to true.
        Assert.True(Converter.Convert<bool, int>(2));
        Assert.Equal(DayOfWeek.Tuesday, Converter.Convert<DayOfWeek, long>(2));
        Assert.Equal(2, Converter.Convert<int, DayOfWeek>(DayOfWeek.Tuesday));
        // Checked rejects 99, which lies beyond every DayOfWeek member.
        Assert.False(Converter.TryConvert<DayOfWeek, int>(99, Mode(NumericMode.Checked), out _));
    }
}
