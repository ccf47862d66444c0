/*
 * Checks the firmware provider on lfw files installed as packages into the module repository.
 * xUnit makes a new instance for each test, so the constructor starts the package environment and
 * registers the firmware implementation assembly before every test. Install packs the lfw with a
 * description of the same base name and returns where the repository put the lfw. Each test then
 * asks the provider for its firmware list or for one file's interface; a damaged description or a
 * truncated file must give no firmware.
 */
namespace PackageManager.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Firmware.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts.Services;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Xunit;

    /// <summary>
    /// The firmware provider (508) as the programs load it from their folder, on firmware packages
    /// installed into the module repository: an XML lfw file with its description beside it.
    /// </summary>
    public class FirmwareProviderTests
    {
        /// <summary>
        /// The lfw supplies device, product type, version and build; its version is what
        /// FullVersion reports.
        /// </summary>
        private const string Lfw = "<LfwFile><Device>IS</Device><ProductType>ISM-TEST</ProductType><Version>01.02.03.0004</Version><BuildNo>7</BuildNo></LfwFile>";

        /// <summary>
        /// The description supplies display text, product family and names. ProductFamily comes
        /// from here as lowercase ism, not from the lfw's Device element.
        /// </summary>
        private const string Description = "<LfwConfig><DeviceFamily>ISM</DeviceFamily><ProductFamily>ism</ProductFamily><ProductName>ISM test drive</ProductName><Displaytext>ISM test firmware</Displaytext></LfwConfig>";

        /// <summary>
        /// This is the folder the test assembly was loaded from. It is used both to load the
        /// implementation assembly and as the config path for each provider call.
        /// </summary>
        private static readonly string ConfigPath = Path.GetDirectoryName(typeof(FirmwareProviderTests).Assembly.Location);

        public FirmwareProviderTests()
        {
            PackageEnvironment.Start();
            // As SystemManager.LoadImplementations registers each implementation assembly of the program's folder.
            SystemManager.RegisterComponents(Assembly.LoadFrom(Path.Combine(ConfigPath, "Lanrovel.Implementations.Firmware.dll")));
        }

        [Fact]
        public void InstalledFirmwarePackage_IsListedAndItsFileRead()
        {
            var lfw = Install("fwlisted", "listed.lfw", Description);
            var provider = SystemManager.GetService<IFirmwareProvider>();

            var listed = provider.GetFirmwareFiles(new string[0], ConfigPath, null);
            var firmware = provider.GetInterfaceForFirmwareFile(new[] { lfw.FullName }, ConfigPath, null).Firmware;

            Assert.Contains(listed, f => f.FullFileName == lfw.FullName);
            Assert.IsAssignableFrom<IFirmwareIsM>(firmware);
            Assert.Equal("ISM test firmware", firmware.DisplayText);
            Assert.Equal("ism", firmware.ProductFamily);
            Assert.Equal("01.02.03.0004", firmware.FullVersion);
            // PackageName is the lfw's file name, not the folder name given to Install.
            Assert.Equal("listed.lfw", firmware.PackageName);
        }

        [Fact]
        public void IsmFirmware_IsLoadedOverUsbAndRebootedWithoutWaitingForTheDevice()
        {
            var lfw = Install("fwreboot", "reboot.lfw", Description);
            var provider = SystemManager.GetService<IFirmwareProvider>();
            var firmware = provider.GetInterfaceForFirmwareFile(new[] { lfw.FullName }, ConfigPath, null).Firmware;

            var channels = provider.GetDownloadCommunication(firmware, out _);
            var reboot = provider.GetRebootSequence(firmware, "OnboardUsb");

            Assert.Contains("OnboardUsb", channels);
            // The reboot is two commands. The second ignores errors on its read result, so a
            // device that does not answer does not fail the sequence.
            Assert.Equal(new[] { false, true }, reboot.Select(c => c.Direction));
            Assert.Equal(1, reboot[0].Value);
            Assert.Equal(CheckType.IgnoreErrors, reboot[1].CheckTypeReadResult);
        }

        [Fact]
        public void DamagedDescription_FirmwareIsNotOffered()
        {
            var lfw = Install("fwdamaged", "damaged.lfw", "<LfwConfig><Displaytext>cut off");
            var provider = SystemManager.GetService<IFirmwareProvider>();
            // A damaged description still leaves the file listed; only reading its interface
            // fails, with both Firmware and Revisions null.
            Assert.Contains(provider.GetFirmwareFiles(new string[0], ConfigPath, null), f => f.FullFileName == lfw.FullName);

            var result = provider.GetInterfaceForFirmwareFile(new[] { lfw.FullName }, ConfigPath, null);

            Assert.Null(result.Firmware);
            Assert.Null(result.Revisions);
        }

        [Fact]
        public void TruncatedFirmwareFile_IsNotOffered()
        {
            var lfw = Path.Combine(Path.GetTempPath(), "truncated.lfw");
            // Writes a few raw bytes to the temp folder; the file is neither installed nor XML
            // like the Lfw constant.
            File.WriteAllBytes(lfw, new byte[] { 0, 0, 0, 1, 0, 0, 0, 2, 0, 0, 0, 3, (byte)'E', (byte)'8', (byte)'4' });

            var result = SystemManager.GetService<IFirmwareProvider>().GetInterfaceForFirmwareFile(new[] { lfw }, ConfigPath, null);

            Assert.Null(result.Firmware);
        }

        private static FileInfo Install(string folder, string lfwName, string description)
        {
            var packageFile = PackageEnvironment.CreatePackageFile(folder, "Firmware", "StandardStrategy", null, lfwName, Lfw, Path.ChangeExtension(lfwName, ".xml"), description);
            var repository = SystemManager.GetService<IModuleRepository>();
            // InstallPackage returns null on success, so anything else it returns fails the test.
            Assert.Null(repository.InstallPackage(packageFile, packageFile.FullName));
            // The manifest is picked by its lfw module name, which each test chooses differently.
            var manifest = repository.InstalledPackagesDictionary.PackageManifests.Single(p => p.GetModule(lfwName) != null);
            return repository.GetModuleFile(manifest, lfwName);
        }
    }
}
