/*
 * Checks that the package manager imports an lfw file into a new package only when a description
 * XML of the same base name lies beside it. WriteFirmware writes the lfw as plain text and, if
 * asked, the description. A successful import adds the module and sets the package content to
 * Firmware; a failed one adds nothing.
 */
namespace PackageManager.Tests
{
    using System;
    using System.IO;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Xunit;

    public class ImportStrategyTests
    {
        public ImportStrategyTests()
        {
            PackageEnvironment.Start();
        }

        private static FileInfo WriteFirmware(string folder, bool withDescription)
        {
            // Each test passes its own folder, so a description written by one test is never found
            // beside the other test's lfw.
            var directory = Directory.CreateDirectory(Path.Combine(PackageEnvironment.Root.FullName, folder));
            var firmware = new FileInfo(Path.Combine(directory.FullName, "drive.lfw"));
            File.WriteAllText(firmware.FullName, "firmware");
            if (withDescription)
            {
                File.WriteAllText(Path.Combine(directory.FullName, "drive.xml"),
                    "<Firmware><ProductNumber>" + Guid.NewGuid() + "</ProductNumber><ProductName>Drive</ProductName>" +
                    "<DescriptionInformation DocumentVersion=\"2.0\" /><LanrovelSoftwareIdentification Version=\"2.0\" /></Firmware>");
            }

            return firmware;
        }

        [Fact]
        public void Import_FirmwareFile_AddsItToThePackage()
        {
            var packageManager = SystemManager.GetService<IPackageManager>();
            var package = packageManager.CreatePackage();

            var result = packageManager.Import(package, WriteFirmware("import", true));

            Assert.Equal(ImportResult.Success, result.Result);
            Assert.NotNull(package.GetModule("drive.lfw"));
            Assert.Equal("Firmware", package.PackageManifest.Content);
        }

        [Fact]
        public void Import_FirmwareWithoutDescription_Fails()
        {
            var packageManager = SystemManager.GetService<IPackageManager>();
            var package = packageManager.CreatePackage();

            var result = packageManager.Import(package, WriteFirmware("import-nodescription", false));

            Assert.Equal(ImportResult.Failed, result.Result);
            Assert.Null(package.GetModule("drive.lfw"));
        }
    }
}
