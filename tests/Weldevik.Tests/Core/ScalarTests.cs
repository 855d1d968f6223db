/*
 * Covers value helpers. Comparisons and clamping put null before any value. Doubles get tolerant
 * comparisons and rounding to digits or steps, and several number types get invariant-culture
 * formatting. Null-or-default checks are tested, as are the first and last day of month and year
 * for DateTime, DateTimeOffset and DateOnly. Nullable dates and times fall back to fixed minimum,
 * maximum or current values.
 */
using System.Numerics;

namespace Weldevik.Tests.Core;

public class ScalarTests
{
    [Fact]
    public void ComparableExtensions_CompareAndClampWithNullsFirst()
    {
        Assert.True(5.IsGreaterThan(3) && 3.IsLessThanOrEqual(3) && "b".IsGreaterThanOrEqual("a"));
        // null orders before any value: null > "a" is false, 5 > null is true, and null < 0 is
        // true.
        Assert.False(((string?)null).IsGreaterThan("a"));
        Assert.True(((int?)5).IsGreaterThan(null) && ((int?)null).IsLessThan(0));
        Assert.Equal(10, 12.Clamp(1, 10));
        Assert.Equal(1, (-3).Clamp(1, 10));
        Assert.Equal("m", "m".Clamp("a", "z"));
        // A null value clamps to the lower bound, 1 here.
        Assert.Equal(1, ((int?)null).Clamp(1, 10));
    }

    [Fact]
    public void NumberExtensions_TolerantComparisonsAndRounding()
    {
        // In double, 0.1 + 0.2 is 0.30000000000000004, so exact equality fails while the tolerant
        // check passes.
        Assert.True((0.1 + 0.2).IsCloseTo(0.3) && !(0.1 + 0.2).IsEqualTo(0.3));
        // 1e-16 lies within the tolerance of zero, and 1 + 1e-16 already rounds to exactly 1.0 in
        // double.
        Assert.True(1e-16.IsCloseToZero() && (1 + 1e-16).IsCloseToOne() && 1.0.IsEqualToOne() && 0.0.IsEqualToZero());
        // NaN is close to nothing, not even 1, and 1.1 lies outside the range from zero to one.
        Assert.False(double.NaN.IsCloseTo(1) || 1.1.IsCloseBetweenZeroAndOne());
        // Infinity counts as close to itself, and each OrClose check accepts its exact bound.
        Assert.True(double.PositiveInfinity.IsCloseTo(double.PositiveInfinity) && 2.0.IsGreaterThanOrClose(2) && 1.0.IsLessThanOrClose(1));
        Assert.Equal(1.23, 1.2345.Round(2));
        // A negative digit count acts like zero digits, so 1.5 gives 2.
        Assert.Equal(2, 1.5.Round(-1));
        // Rounding to a step: 0.37 / 0.25 = 1.48 rounds to 1 step, giving 0.25. On the next line,
        // 0.375 / 0.25 = 1.5 is a midpoint, and AwayFromZero takes 2 steps, giving 0.5.
        Assert.Equal(0.25, 0.37.Round(0.25));
        Assert.Equal(0.5, 0.375.Round(0.25, MidpointRounding.AwayFromZero));
        Assert.Equal("1.5", 1.5.ToInvariantString());
        // The minimum Int128 must keep its sign and every digit, with no separators or exponent.
        Assert.Equal("-170141183460469231731687303715884105728", Int128.MinValue.ToInvariantString());
        Assert.Equal("12345678901234567890", BigInteger.Parse("12345678901234567890").ToInvariantString());
        Assert.Equal("0.5", ((Half)0.5).ToInvariantString());
    }

    [Fact]
    public void NullableExtensions_IsNullOrDefault()
    {
        // Zero counts as default just as null does, while a fresh Guid does not.
        Assert.True(((int?)null).IsNullOrDefault() && ((int?)0).IsNullOrDefault());
        Assert.False(((Guid?)Guid.NewGuid()).IsNullOrDefault());
    }

    [Fact]
    public void DateExtensions_MonthAndYearBoundsAndFallbacks()
    {
        var dt = new DateTime(2024, 2, 17, 15, 0, 0);
        // 2024 is a leap year, so February ends on the 29th, and the time of day is dropped.
        Assert.Equal((new DateTime(2024, 2, 1), new DateTime(2024, 2, 29)), (dt.GetFirstOfMonth(), dt.GetLastOfMonth()));
        Assert.Equal((new DateTime(2024, 1, 1), new DateTime(2024, 12, 31)), (dt.GetFirstOfYear(), dt.GetLastOfYear()));
        Assert.Equal((DateTime.MinValue, DateTime.MaxValue), (((DateTime?)null).GetValueOrMin(), ((DateTime?)null).GetValueOrMax()));
        Assert.Equal(dt, ((DateTime?)dt).GetValueOrToday());
        Assert.Equal(DateTime.Today, ((DateTime?)null).GetValueOrToday());

        var dto = new DateTimeOffset(2024, 4, 10, 8, 0, 0, TimeSpan.FromHours(2));
        // The last of the month keeps the original two-hour offset and drops the time.
        Assert.Equal(new DateTimeOffset(2024, 4, 30, 0, 0, 0, TimeSpan.FromHours(2)), dto.GetLastOfMonth());
        Assert.Equal(new DateTimeOffset(2024, 12, 31, 0, 0, 0, TimeSpan.FromHours(2)), dto.GetLastOfYear());
        Assert.Equal(dto.Offset, dto.GetFirstOfYear().Offset);
        Assert.Equal(DateTimeOffset.MinValue, ((DateTimeOffset?)null).GetValueOrMin());
        // For null, GetValueOrToday gives a value at midnight.
        Assert.Equal(TimeSpan.Zero, ((DateTimeOffset?)null).GetValueOrToday().TimeOfDay);

        var d = new DateOnly(2023, 2, 10);
        // 2023 is no leap year, so February ends on the 28th.
        Assert.Equal((new DateOnly(2023, 2, 28), new DateOnly(2023, 12, 31)), (d.GetLastOfMonth(), d.GetLastOfYear()));
        Assert.Equal((new DateOnly(2023, 2, 1), new DateOnly(2023, 1, 1)), (d.GetFirstOfMonth(), d.GetFirstOfYear()));
        Assert.Equal(DateOnly.MaxValue, ((DateOnly?)null).GetValueOrMax());
        // In December 9999 the last of the month and of the year are the maximum date itself,
        // without overflowing the range; the next lines check the same for DateTime and
        // DateTimeOffset.
        Assert.Equal((DateOnly.MaxValue, DateOnly.MaxValue), (new DateOnly(9999, 12, 5).GetLastOfMonth(), new DateOnly(9999, 12, 5).GetLastOfYear()));
        Assert.Equal(DateTime.MaxValue.Date, new DateTime(9999, 12, 5).GetLastOfMonth());
        Assert.Equal(DateTime.MaxValue.Date, new DateTime(9999, 12, 5).GetLastOfYear());
        Assert.Equal(DateTime.MaxValue.Date, new DateTimeOffset(9999, 12, 5, 0, 0, 0, TimeSpan.Zero).GetLastOfMonth().Date);
        Assert.Equal(DateTime.MaxValue.Date, new DateTimeOffset(9999, 12, 5, 0, 0, 0, TimeSpan.Zero).GetLastOfYear().Date);

        // Null times fall back to the start and the end of the day.
        Assert.Equal((TimeOnly.MinValue, TimeOnly.MaxValue), (((TimeOnly?)null).GetValueOrMin(), ((TimeOnly?)null).GetValueOrMax()));
        Assert.Equal(new TimeOnly(1, 2), ((TimeOnly?)new TimeOnly(1, 2)).GetValueOrNow());
    }
}
