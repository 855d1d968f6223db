/*
 * Tests environment helpers: region lookups, local and remote IP resolution, media type lookup by
 * extension and template, running async delegates synchronously, and the argument guards in
 * Checks. The guards throw ArgumentException or one of its subtypes and keep the offending name
 * and value.
 */
using System.Net;
using Checks = Weldevik.Diagnostics.Checks;
using Weldevik.Globalization;
using Weldevik.Media;
using Weldevik.Net;
using Weldevik.Threading;

namespace Weldevik.Tests.Core;

public class EnvironmentTests
{
    [Fact]
    public void RegionInfos_ResolveTheirCodes()
    {
        Assert.Equal("DE", RegionInfos.Germany.TwoLetterISORegionName);
        Assert.Equal("JPN", RegionInfos.Japan.ThreeLetterISORegionName);
        // Reads every public property by reflection, so each region must resolve to a value.
        Assert.All(typeof(RegionInfos).GetProperties(), p => Assert.NotNull(p.GetValue(null)));
    }

    [Fact]
    public void NetworkEnvironment_ResolvesAddresses()
    {
        Assert.Equal("127.0.0.1", NetworkEnvironment.GetRemoteIpAddress("127.0.0.1"));
        var local = NetworkEnvironment.GetLocalIpAddress();
        // The local lookup may return an empty string instead of an address.
        Assert.True(local == "" || IPAddress.TryParse(local, out _));
        Assert.Throws<ArgumentException>(() => NetworkEnvironment.GetRemoteIpAddress(""));
    }

    [Fact]
    public void MediaType_LooksUpByExtensionAndTemplate()
    {
        Assert.Equal(new[] { MediaType.Aif }, MediaType.GetMediaTypesByFileExtension(".aiff"));
        Assert.Equal("audio/x-aiff", MediaType.Aif.ToString());
        // The extension matches without a leading dot, and "sub" maps to two types.
        Assert.Equal(2, MediaType.GetMediaTypesByFileExtension("sub").Length);
        Assert.Equal(new[] { MediaType.Ai }, MediaType.GetMediaTypesByTemplate("application/postscript"));
        Assert.Empty(MediaType.GetMediaTypesByFileExtension(".."));
        // A malformed extension and a null template both give an empty result rather than an
        // exception.
        Assert.Empty(MediaType.GetMediaTypesByTemplate(null!));
        Assert.True(MediaType.Aac != MediaType.Aif && MediaType.Aac.Equals((object)MediaType.Aac));
    }

    [Fact]
    public void TaskHelper_RunsAsyncWorkToCompletion()
    {
        Assert.Equal(5, TaskHelper.RunSync(async () => { await Task.Delay(1); return 5; }));
        // Arguments pass through to the delegate: 1 + 2 + 4 = 7.
        Assert.Equal(7, TaskHelper.RunSync(async (int a, int b, int c) => { await Task.Yield(); return a + b + c; }, 1, 2, 4));
        var done = 0;
        TaskHelper.RunSync(async x => { await Task.Delay(1); done = x; }, 3);
        // done is already set when RunSync returns, so the delegate ran to completion.
        Assert.Equal(3, done);
        // Assert.Throws checks the exact type, so the delegate's exception comes out unwrapped,
        // not as an AggregateException.
        Assert.Throws<InvalidOperationException>(() => TaskHelper.RunSync(async () => { await Task.Yield(); throw new InvalidOperationException(); }));
    }

    [Fact]
    public void Checks_GuardArguments()
    {
        string? missing = null;
        // No name is passed, yet ParamName is the variable's name.
        Assert.Equal("missing", Assert.Throws<ArgumentNullException>(() => Checks.CheckArgNotNull(missing)).ParamName);
        Assert.Throws<ArgumentException>(() => Checks.CheckArgNotNullOrEmpty("", "s"));
        Assert.Throws<ArgumentException>(() => Checks.CheckArgNotNullOrEmpty(Array.Empty<int>(), "a"));
        Assert.Throws<ArgumentException>(() => Checks.CheckArgIsDefined((DayOfWeek)9, "d"));
        Assert.Throws<ArgumentException>(() => Checks.CheckArgIsType<IDisposable>("text", "t"));
        Checks.CheckArgIsType<IDisposable>(new MemoryStream(), "m");
        Assert.Throws<ArgumentException>(() => Checks.CheckTypeIsInterface(typeof(string), "t"));
        Assert.Equal(-1, Assert.Throws<ArgumentOutOfRangeException>(() => Checks.CheckArgNotNegative(-1, "n")).ActualValue);
        // The range is inclusive at both ends: 5 passes for 1 to 5, and 6 fails.
        Checks.CheckArgInRange(5, "r", 1, 5);
        Assert.Throws<ArgumentOutOfRangeException>(() => Checks.CheckArgInRange(6, "r", 1, 5));
        Assert.Throws<ArgumentOutOfRangeException>(() => Checks.CheckArgNotLessThan(0, "l", 1));
        Assert.Throws<ArgumentOutOfRangeException>(() => Checks.CheckArgNotGreaterThan(2, "g", 1));
        // Index 4 with count 6 ends at 10, inside 0 to 10. Count 7 would end at 11.
        Checks.CheckIndexCountArgInRange(4, "i", 6, "c", 0, 10);
        Assert.Throws<ArgumentOutOfRangeException>(() => Checks.CheckIndexCountArgInRange(4, "i", 7, "c", 0, 10));
        Assert.Throws<ArgumentOutOfRangeException>(() => Checks.CheckIndexArgInRange(11, "i", 10));
        Assert.Throws<ArgumentOutOfRangeException>(() => Checks.CheckLengthArgInRange(-1, "l", 3));
        Assert.Throws<ArgumentOutOfRangeException>(() => Checks.CheckOffsetArgInRange(4, "o", 3));
    }
}
