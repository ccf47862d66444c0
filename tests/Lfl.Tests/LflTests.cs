/*
 * Tests the LFL manager from the shared LflSystem. One test saves a loader file holding a device,
 * a parameter set, passwords and safety files, then reads it back through preview, validity check
 * and device creation. The other checks how a preview's device and module type codes and versions
 * are matched against device descriptions. The parameter-file, description, project and safety
 * services are Moq doubles whose setups decide what the manager sees. The LXD template supplies
 * the description's type code and version.
 */
using System;
using System.IO;
using System.Xml;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.LflManagement.Contracts.Model;
using Lanrovel.Engineering.LflManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Implementations.LflManagement;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace Lfl.Tests
{
    public class LflTests
    {
        /// <summary>
        /// Device description XML with the version as placeholder {0}; the tests fill in "1.2" or
        /// "1.3" so that it matches or misses a preview's 1.2.3.
        /// </summary>
        private const string DeviceLxd =
            "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><Device><Identity><ProductName>Inverter</ProductName>" +
            "<LanrovelSoftwareIdentification EncodedType=\"E84AVSC\" Version=\"{0}\"/></Identity></Device></DorsaVo>";

        /// <summary>
        /// Resolved from the shared system, so every test uses the same manager and the same
        /// doubles.
        /// </summary>
        private readonly ILflManager manager = LflSystem.Get<ILflManager>();

        [Fact]
        public void ExportedLoaderFileIsReadBackIntoANewDeviceWithItsParametersSafetyDataAndPasswords()
        {
            var device = new Mock<IDevice>().Object;
            var values = new IParameterValue[0];
            var writer = new Mock<IParameterSetWriter>().Object;
            var fileManager = LflSystem.ParameterFileManager;
            fileManager.Setup(m => m.GetParameterSetWriter(ParameterSetFileFormat.Gdc)).Returns(writer);
            // The writer double writes the fixed text "C0001=1" into the file the manager asks
            // for, and the ReadParameterFile setup matches only a stream with exactly that text,
            // so info comes back only if the manager reads the same content it wrote.
            fileManager.Setup(m => m.WriteParameterFile(writer, It.IsAny<FileInfo>(), device, values))
                .Callback<IParameterSetWriter, FileInfo, IDevice, System.Collections.Generic.IEnumerable<IParameterValue>>((w, f, d, v) => File.WriteAllText(f.FullName, "C0001=1"));
            var info = new Mock<IParameterFileInfo>();
            info.Setup(i => i.PdbId).Returns("4711");
            info.Setup(i => i.Name).Returns("Drive");
            info.Setup(i => i.ParameterValueCount).Returns(1);
            fileManager.Setup(m => m.ReadParameterFile(It.Is<Stream>(s => new StreamReader(s).ReadToEnd() == "C0001=1"), ParameterSetFileFormat.Gdc)).Returns(info.Object);

            var loaderFile = manager.CreateLoaderFile();
            loaderFile.AddDevice("E84AVSC", new Version(1, 2, 3));
            loaderFile.AddApplication(values, "App");
            loaderFile.DevicePassword = "device";
            loaderFile.SafetyEditPassword = "edit";
            // The bytes {1, 2} should come back through SetSafetyParameterset, and the Loader.pwd
            // bytes {9} should become SafetyLoaderPassword when the device is created.
            loaderFile.AddSafetyFile(new byte[] { 1, 2 }, "SafeParamSet.bin", "SafePar.ssf", "Safety parameter set file");
            loaderFile.AddSafetyFile(new byte[] { 9 }, "Loader.pwd");
            var lfl = new FileInfo(Path.Combine(Path.GetTempPath(), "Lfl.Tests." + Guid.NewGuid() + ".lfl"));
            // Saved under a unique temp name; the preview then reads the type code from the file,
            // and the PDB id and parameter count from the mocked IParameterFileInfo.
            loaderFile.Save(device, lfl);

            var preview = manager.GetPreview(lfl);
            Assert.Equal("E84AVSC", preview.EncodedType);
            Assert.Equal("4711", preview.PdbId);
            Assert.Equal(1, preview.ParameterCount);

            // The description is set up only now; its LXD says 1.2, which matches major and minor
            // of the saved 1.2.3, so the second preview is valid for the device.
            var description = new Mock<IDeviceDescription>();
            LflSystem.DescriptionManager.Setup(m => m.DeviceDescriptions).Returns(new ReadOnlyCollection<IDeviceDescription>(new[] { description.Object }));
            // The XmlReader is needed only while LXDReader.Read runs, so it is disposed right
            // after.
            using (var reader = XmlReader.Create(new StringReader(string.Format(DeviceLxd, "1.2"))))
            {
                LflSystem.LxdDescriptionManager.Setup(m => m.GetLxd(description.Object)).Returns(new LXDReader().Read(reader));
            }

            var newDevice = new Mock<IDevice>().Object;
            LflSystem.DeviceManager.Setup(m => m.CreateDevice(description.Object)).Returns(newDevice);
            var parameterSet = new Mock<IParameterSetValues>();
            var valid = new ReadOnlyCollection<IParameterValue>(new IParameterValue[0]);
            parameterSet.Setup(s => s.ValidParameterValues).Returns(valid);
            var dataSet = new Mock<IParameterFileDataSet>();
            dataSet.Setup(s => s.ParameterSets).Returns(new ReadOnlyCollection<IParameterSetValues>(new[] { parameterSet.Object }));
            // The data set returned for the new device holds one parameter set, and its valid
            // values are what ParameterManager.Write must receive.
            fileManager.Setup(m => m.EvaluateParameterFile(info.Object, newDevice, false)).Returns(dataSet.Object);
            var passwords = new LoaderPasswords();
            LflSystem.ProjectManager.Setup(m => m.GetDataElement<LoaderPasswords>(newDevice)).Returns(passwords);

            // A fresh preview is taken after the description and device setups are in place.
            preview = manager.GetPreview(lfl);
            Assert.True(manager.IsValid(preview, DescriptionType.Device));
            Assert.Same(newDevice, manager.CreateDevice(preview));

            // The checks show what CreateDevice did: write the valid values, store the safety set
            // with index 0, set IsActive on the dependency manager both to false and to true, and
            // fill the project's LoaderPasswords element.
            LflSystem.ParameterManager.Verify(m => m.Write(valid));
            LflSystem.SafetyManager.Verify(m => m.SetSafetyParameterset(newDevice, new byte[] { 1, 2 }, 0));
            LflSystem.DependencyManager.VerifySet(m => m.IsActive = false);
            LflSystem.DependencyManager.VerifySet(m => m.IsActive = true);
            Assert.Same(passwords, manager.GetPasswords(newDevice));
            Assert.Equal("device", passwords.DevicePassword);
            Assert.Equal("edit", passwords.SafetyEditPassword);
            Assert.Equal(new byte[] { 9 }, passwords.SafetyLoaderPassword);
        }

        [Fact]
        public void DescriptionsMatchOnTypeMajorAndMinorVersionAndModulesNamedWithoutVersionAreInvalid()
        {
            // The device version 1.2.3 meets an LXD of 1.3 below, and the module type code comes
            // with an empty ModuleVersion.
            var preview = new LflPreview(new FileInfo("x.lfl"))
            {
                ProjectExportList = new ProjectExportList { DeviceTypeCode = "E84AVSC", DeviceVersion = "1.2.3", ModuleTypeCode = "E84AYCxx", ModuleVersion = "" },
            };
            var description = new Mock<IDeviceDescription>();
            LflSystem.DescriptionManager.Setup(m => m.DeviceDescriptions).Returns(new ReadOnlyCollection<IDeviceDescription>(new[] { description.Object }));
            using (var reader = XmlReader.Create(new StringReader(string.Format(DeviceLxd, "1.3"))))
            {
                LflSystem.LxdDescriptionManager.Setup(m => m.GetLxd(description.Object)).Returns(new LXDReader().Read(reader));
            }

            // The device misses because 1.3 differs from 1.2.3 in the minor version; the other
            // three assertions fix the results for the safety and communication module types of
            // this same preview.
            Assert.False(manager.HasDescription(preview, DescriptionType.Device));
            Assert.True(manager.HasDescription(preview, DescriptionType.SafetyModule));
            Assert.False(manager.IsValid(preview, DescriptionType.CommunicationModule));
            Assert.True(manager.IsValid(preview, DescriptionType.SafetyModule));
        }
    }
}
