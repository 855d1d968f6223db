using Weldevik.Conversion;

namespace Weldevik.Tests.Core;

public class ConversionTests
{
    [Fact]
    public void Convert_ParsesAndFormatsNumbers()
    {
        Assert.Equal(42, Converter.Convert<int, string>("42"));
        Assert.Equal("42", Converter.Convert<string, int>(42));
    }
}
