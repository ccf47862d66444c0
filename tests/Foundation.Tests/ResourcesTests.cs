/*
 * Loads icons from three resource sets and checks that each has the pixel size its set is named
 * for. It also checks that two plausibility check texts are present and not empty.
 */
using Lanrovel.Common.Resources;
using Lanrovel.Safety.PlausibilityCheckBase;
using Xunit;

public class ResourcesTests
{
    [Fact]
    public void IconsAndPlausibilityTextsLoadFromTheirResources()
    {
        Assert.Equal(16, Icons_16x16.ic_info_16x16.Width);
        Assert.Equal(32, Icons_32x32.ic_login_logout_32x32.Height);
        Assert.Equal(64, Icons_64x64.ic_laptop_64x64.Width);
        Assert.False(string.IsNullOrEmpty(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_ES));
        Assert.False(string.IsNullOrEmpty(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN));
    }
}
