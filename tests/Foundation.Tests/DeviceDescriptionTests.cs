/*
 * Checks that configuration and parameter entries of two device descriptions give their value as a
 * double: int 12 becomes 12.0, the string "2.5" becomes 2.5, a short becomes a double and a null
 * string becomes 0.0.
 */
using Xunit;

public class DeviceDescriptionTests
{
    [Fact]
    public void ConfigurationTablesHoldValuesAsDoubles()
    {
        var cia = new Dep8400CiA402.CfgTab(1, new[] { new Dep8400CiA402.CfgDat(3005, 0, 12, 1) }, new[] { new Dep8400CiA402.ParDat(620, 1, "2.5") });
        Assert.Equal(12.0, cia.Cfg[0].Value);
        Assert.Equal(2.5, cia.Par[0].Value);

        var stateLine = new Dep8400StateLineV4.CfgDat(7250, 2, (short)4, 0);
        Assert.IsType<double>(stateLine.Value);
        Assert.Equal(0.0, new Dep8400StateLineV4.ParDat(1, 0, null).Value);
    }
}
