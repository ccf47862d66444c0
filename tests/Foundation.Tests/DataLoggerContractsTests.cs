/*
 * Checks two data logger model types. CurvePoints parses string y values as the given value type
 * and keeps a running minimum and maximum. DeviceIdentity compares equal only when the device
 * type, the firmware version and the added modules all match.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Xunit;

public class DataLoggerContractsTests
{
    [Fact]
    public void CurvePointsTrackMinimumAndMaximum()
    {
        var points = new CurvePoints(typeof(int));
        foreach (var y in new[] { "3", "7", "5", "-2" })
        {
            points.AddCurvePoint(new CurvePoint(0, y, true));
        }
        Assert.Equal(-2, points.MinimumCurveYValue);
        Assert.Equal(7, points.MaximumCurveYValue);
        // Four points were added, so index 4 is past the end, and the indexer answers null rather
        // than throwing.
        Assert.Null(points[4]);
    }

    [Fact]
    public void DeviceIdentitiesCompareByTypeFirmwareAndModules()
    {
        var a = new DeviceIdentity("8400", "1.0");
        var b = new DeviceIdentity("8400", "1.0");
        a.AddModuleIdentity(new ModuleIdentity { HardwareType = "E84" });
        Assert.NotEqual(a, b);
        b.AddModuleIdentity(new ModuleIdentity { HardwareType = "E84" });
        Assert.Equal(a, b);
        Assert.True(a.ContainsModule("E84"));
        Assert.NotEqual(a, new DeviceIdentity("8400", "2.0"));
    }

    [Fact]
    public void ClearedCurvePointsTrackTheRangeOfTheNewPointsOnly()
    {
        var points = new CurvePoints(typeof(int));
        points.AddCurvePoint(new CurvePoint(0, "-9", true));
        points.AddCurvePoint(new CurvePoint(1, "9", true));
        // Clear has to reset the range as well, or the old -9 and 9 would still be the bounds
        // instead of 2 and 4.
        points.Clear();
        points.AddCurvePoint(new CurvePoint(0, "2", true));
        points.AddCurvePoint(new CurvePoint(1, "4", true));
        Assert.Equal(2, points.MinimumCurveYValue);
        Assert.Equal(4, points.MaximumCurveYValue);
    }

    [Fact]
    public void DeviceIdentitiesWithOtherDuplicateModulesDiffer()
    {
        var a = new DeviceIdentity("8400", "1.0");
        var b = new DeviceIdentity("8400", "1.0");
        a.AddModuleIdentity(new ModuleIdentity { HardwareType = "E84" });
        a.AddModuleIdentity(new ModuleIdentity { HardwareType = "E84" });
        b.AddModuleIdentity(new ModuleIdentity { HardwareType = "E84" });
        b.AddModuleIdentity(new ModuleIdentity { HardwareType = "E85" });
        // Both identities hold two modules and share E84, so a test that only asks whether each
        // module of one appears in the other would pass in one direction; both directions are
        // asserted.
        Assert.NotEqual(a, b);
        Assert.NotEqual(b, a);
    }
}
