/*
 * Loads the installer customization library from the test folder. Checks its app name setting and
 * how product ID strings parse into a key, a version and a modular flag.
 */
using System;
using System.IO;
using PELTELOR.ELREVIA.Installer.Customization;
using Xunit;

namespace Setup.Tests
{
    public class InstallerCustomizationTests
    {
        [Fact]
        public void InstallerHostLoadsTheCustomizationAndReadsAProductId()
        {
            var customization = Customization.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallerCustomization.dll"));

            Assert.Equal("PLC Designer Installer", customization.Settings.GetValue("App", "AppName"));
            // Build 345 becomes the version's major part, and the key leaves the build out.
            var id = customization.Installations.Parse("PLC Designer 4.1.2 (64 bit) Build:345");
            Assert.Equal("PLC Designer - 4.1.2 (64 bit)", id.KeyString);
            Assert.Equal(new Version(345, 0, 0, 0), id.Version);
            Assert.True(id.IsModular);
        }

        [Fact]
        public void ARegistryProductIdHasTheKeyOfItsGeneration()
        {
            var installations = Customization.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallerCustomization.dll")).Installations;

            // The extra version text and the space after Build: still give the key made from the
            // name, 3.16.2 and 32 bit.
            var id = installations.Parse("PLC Designer 3.16.2 (32 bit) 3.5.17 Build: 345");

            Assert.True(id.Equals(installations.GetProductKey("PLC Designer", "3.16.2", 32)));
        }
    }
}
