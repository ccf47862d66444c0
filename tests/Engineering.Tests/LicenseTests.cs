/*
 * Creates a license manager with no license installed and expects it to deny the Advanced level
 * and reject the given license number.
 */
using Lanrovel.Implementations.Licenses;
using Lanrovel.Model.Licenses;
using Xunit;

namespace Engineering.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void WithoutALicenseTheCheckRefuses()
        {
            var manager = new LicenseManager();

            Assert.False(manager.HasLicense(LicenseLevel.Advanced));
            Assert.False(manager.IsLicenseNumberValid("ABCD-EFGH-IJKL-MNOP"));
        }
    }
}
