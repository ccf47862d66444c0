using Lanrovel.Engineering.GuiSupport.Contracts.Services;
using Xunit;

namespace ParameterListPrintAndHints.Tests
{
    public class GuiSupportTests
    {
        /// <summary>
        /// The tools ask IGuiSupport whether to show the test licence hint; it reads the trial
        /// through the licence manager that EasyLicenseModule registers. This machine has none.
        /// </summary>
        [Fact]
        public void IsTestLicenseActive_IsFalseWithoutARegisteredTrial()
        {
            Assert.False(ModulesSystem.Get<IGuiSupport>().IsTestLicenseActive);
        }
    }
}
