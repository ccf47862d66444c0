/*
 * Builds firmware packages with the package builder alone, from a firmware file and an XML
 * description with the same base name beside it. The tests check that the builder takes the
 * package name, content and module version from that description. They also check that updating a
 * saved package from the firmware keeps its manifest.
 */
namespace PackageManager.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Lanrovel.Implementations.PackageBuilder;
    using Xunit;

    public class PackageBuilderTests
    {
        [Fact]
        public void CreatePackage_FromFirmwareFile_PacksTheFirmwareAndItsDescription()
        {
            var directory = Directory.CreateDirectory(Path.Combine(PackageEnvironment.Root.FullName, "firmware"));
            var firmware = new FileInfo(Path.Combine(directory.FullName, "fw.lfw"));
            File.WriteAllText(firmware.FullName, "firmware");
            // The builder picks up fw.xml next to fw.lfw. Per the assertions, ProductName plus "V"
            // and the identification Version give "Drive V3.4", and DocumentVersion gives the
            // firmware module's version 1.2.
            File.WriteAllText(Path.Combine(directory.FullName, "fw.xml"),
                "<Firmware><ProductName>Drive</ProductName><ProductFamily>Drives</ProductFamily><ProductInfoText>---</ProductInfoText>" +
                "<DescriptionInformation DocumentVersion=\"1.2\" /><LanrovelSoftwareIdentification Version=\"3.4\" /></Firmware>");
            var builder = new PackageBuilder();

            // GetStrategy chooses the build strategy from the file given, here the firmware file.
            var result = builder.CreatePackage(firmware, builder.GetStrategy(firmware));

            var manifest = result.ResultObject.PackageManifest;
            Assert.Equal("Firmware", manifest.Content);
            Assert.Equal("Drive V3.4", manifest.PackageName.Text);
            // Both files become modules; they are ordered by name so the check does not depend on
            // the manifest's order.
            Assert.Equal(new[] { "fw.lfw", "fw.xml" }, manifest.Modules.Select(m => m.Name).OrderBy(n => n));
            Assert.Equal(new Version(1, 2), manifest.GetModule("fw.lfw").Version);
        }

        [Fact]
        public void UpdatePackage_OfFirmwarePackage_KeepsThePackageManifest()
        {
            var directory = Directory.CreateDirectory(Path.Combine(PackageEnvironment.Root.FullName, "firmwareUpdate"));
            var firmware = new FileInfo(Path.Combine(directory.FullName, "fw.lfw"));
            File.WriteAllText(firmware.FullName, "firmware");
            File.WriteAllText(Path.Combine(directory.FullName, "fw.xml"),
                "<Firmware><ProductName>Drive</ProductName><ProductFamily>Drives</ProductFamily><ProductInfoText>---</ProductInfoText>" +
                "<DescriptionInformation DocumentVersion=\"1.2\" /><LanrovelSoftwareIdentification Version=\"3.4\" /></Firmware>");
            var builder = new PackageBuilder();
            var packageFile = new FileInfo(Path.Combine(directory.FullName, "fw.lpk"));
            // The first build is saved so that UpdatePackage starts from a package file on disk.
            builder.CreatePackage(firmware, builder.GetStrategy(firmware)).ResultObject.Save(packageFile);

            // Updates the saved package from the same firmware; the name must stay as the first
            // build made it.
            var result = builder.UpdatePackage(packageFile, firmware);

            Assert.Equal("Drive V3.4", result.ResultObject.PackageManifest.PackageName.Text);
        }
    }
}
