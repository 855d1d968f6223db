/*
 * Checks that MaterialIcons.GetGeometryData gives a distinct path string starting with "M" for
 * each listed kind, and null for _None and for a kind without a geometry record.
 */
using Weldevik.Media.MaterialIcons;

namespace Weldevik.Tests.Icons;

public class MaterialIconsTests
{
    [Fact]
    public void GetGeometryData_ReturnsEachKindsOwnGeometry()
    {
        var home = MaterialIcons.GetGeometryData(MaterialIconKind.Home);
        var account = MaterialIcons.GetGeometryData(MaterialIconKind.Account);

        Assert.StartsWith("M", home);
        Assert.StartsWith("M", account);
        Assert.NotEqual(home, account);
    }

    [Fact]
    public void GetGeometryData_GivesNullForNoneAndForKindWithoutRecord()
    {
        Assert.Null(MaterialIcons.GetGeometryData(MaterialIconKind._None));
        // 999 is cast to the enum only as a value the test expects to have no record.
        Assert.Null(MaterialIcons.GetGeometryData((MaterialIconKind)999));
    }
}
