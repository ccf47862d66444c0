/*
 * Tests several editor components against fakes. The installation verification writes a checksum
 * list for a folder, detects a changed file and skips an excluded one. The parameter manager
 * applies a relation that disables a parameter. The i950 device information reads a module
 * checksum from a location named by a strategy property. The validation view model reports a
 * description error. The verification tests work in a fresh temp folder that is removed in finally
 * even when an assertion fails.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Lanrovel.Safety.CommonSettings;
using Lanrovel.Safety.DeviceCommunication;
using Lanrovel.Safety.DeviceInformationStrategy;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.ValidationModule.ViewModels;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.SafetyParameterManager;
using Lanrovel.Safety.Services;
using Prism.Events;
using Lanrovel.Safety.ChecksumCalculator;
using Lanrovel.Safety.InstallationVerification;
using Lanrovel.Safety.ParameterCoder;
using Xunit;

namespace Safety.Tests
{
    public class SafetyEditorPartsTests
    {
        [Fact]
        public void InstallationVerificationListsFilesByCrcAndFindsAChangedFile()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            try
            {
                // The schema file is copied from the test output folder into the checked folder
                // before the list is written.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallationVerification.xsd"), Path.Combine(dir.FullName, "InstallationVerification.xsd"));
                Directory.CreateDirectory(Path.Combine(dir.FullName, "bin"));
                File.WriteAllText(Path.Combine(dir.FullName, "bin", "a.dll"), "123456789");
                var verification = new VerificationComponent(new ChecksumCalculation());

                var list = verification.CreateValidationFile(dir);

                Assert.Contains("Checksum=\"0xCBF43926\"", File.ReadAllText(list.FullName)); // CRC-32 of "123456789"
                Assert.True(verification.IsInstallationValid(dir).Success);
                // The new content has the same length and differs only in its last character, so
                // only the checksum can tell it apart.
                File.WriteAllText(Path.Combine(dir.FullName, "bin", "a.dll"), "123456780");
                Assert.False(verification.IsInstallationValid(dir).Success);
            }
            finally
            {
                dir.Delete(true);
            }
        }

        [Fact]
        public void InstallationVerificationLeavesOutExcludedFilesAndTakesAFolderEndingInASeparator()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            try
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallationVerification.xsd"), Path.Combine(dir.FullName, "InstallationVerification.xsd"));
                File.WriteAllText(Path.Combine(dir.FullName, "a.dll"), "123456789");
                File.WriteAllText(Path.Combine(dir.FullName, "log.txt"), "1");
                var verification = new VerificationComponent(new ChecksumCalculation());
                var list = verification.CreateValidationFile(dir);
                // The exclusion is added by editing the written list, inserting an Exclude element
                // just before the closing root tag.
                File.WriteAllText(list.FullName, File.ReadAllText(list.FullName).Replace("</InstallationVerification>", "<Exclude Name=\"log.txt\" /></InstallationVerification>"));

                // log.txt changes after the list was written, yet the installation stays valid
                // because it is excluded.
                File.WriteAllText(Path.Combine(dir.FullName, "log.txt"), "2");

                // The folder path ends in a separator here, unlike the path the list was created
                // with.
                Assert.True(verification.IsInstallationValid(new DirectoryInfo(dir.FullName + Path.DirectorySeparatorChar)).Success);
            }
            finally
            {
                dir.Delete(true);
            }
        }
    
        /// <summary>
        /// Only CalculateChecksum is implemented; the other members throw, so any other call from
        /// the parameter manager fails the test.
        /// </summary>
        private class ChecksumOfValues : IParametersetManager
        {
            public Checksum CalculateChecksum(ReadOnlyCollection<IParameterValue> parameterValues) => new ChecksumCalculation().CalculateChecksum(parameterValues);
            public OperationResult Save(Stream stream, ReadOnlyCollection<IParameterValue> parameterset) => throw new NotSupportedException();
            public OperationResult<IParametersetDump> Load(Stream stream) => throw new NotSupportedException();
            public OperationResult Export(FileInfo fileInfo, ReadOnlyCollection<IParameterValue> parameterset, ExportFormat format) => throw new NotSupportedException();
            public OperationResult VerifyParametersetFile(string filePath) => throw new NotSupportedException();
            public OperationResult<Checksum> ValidateStreamData(Stream stream) => throw new NotSupportedException();
        }

        [Fact]
        public void ParameterManagerKeepsEncodedValuesAndResetsParametersARelationDisables()
        {
            var mode = new TestParameter("mode", ParameterDataType.Integer32);
            var speed = new TestParameter("speed", ParameterDataType.Integer32);
            var description = new TestDescription { ParameterList = { mode, speed } };
            // When mode has the value 2, speed becomes irrelevant.
            description.Relations.Add(new TestRelation { BaseParameter = mode, Value = 2, IrrelevantParameters = new[] { speed } });
            var events = new EventAggregator();
            Checksum published = null;
            events.GetEvent<ParametersetChangedEvent>().Subscribe(c => published = c);
            var coder = new ParameterCoder(new ParameterValueFactory());
            var manager = new ParameterManagerComponent(events, coder, new ChecksumOfValues(), null);

            Assert.True(manager.CreateParameterset(description).Success);
            // The text "7" is encoded for an Integer32 parameter and reads back as the number 7.
            manager.SetParameterValue(coder.EncryptValue(speed, "7").ResultObject);
            Assert.Equal(7, manager.GetParameterValue(speed).Value);
            // Setting mode to 2 triggers the relation on speed.
            manager.SetParameterValue(coder.EncryptValue(mode, 2).ResultObject);

            // Values follow the description's parameter order (mode, speed), and speed drops from
            // 7 to 0, the TestParameter default.
            Assert.Equal(new object[] { 2, 0 }, manager.ParameterValues.Select(v => v.Value));
            // The checksum published with ParametersetChangedEvent matches the manager's own.
            Assert.Equal(manager.ParametersetChecksum, published);
            Assert.False(manager.GetParameterDisplayStatus(speed).IsEnabled);
            // An eight-byte buffer for the four-byte Integer32 parameter speed is rejected.
            Assert.False(coder.DecryptValue(speed, new byte[] { 7, 0, 0, 0, 0, 0, 0, 0 }).Success);
        }
    
        [Fact]
        public void DeviceInformationReadsTheSafetyModuleChecksumNamedByTheChecksumStrategy()
        {
            var controller = new AdapterController();
            var adapter = new TestCommunicationAdapter();
            // The adapter holds 0x1234 at address 0x2000 sub 1, the location the SafetyModuleCRC
            // property names.
            adapter.Values[Tuple.Create(0x2000, 1)] = 0x1234u;
            controller.Register(adapter);
            var settings = new CommonSettingsComponent { DeviceInformation = new TestDevice() };
            var events = new EventAggregator();
            // The MemoryModuleCRC value matches no adapter entry, so reading it gives the error
            // text.
            var strategy = new TestStrategy { Name = "ChecksumReader", Values = { ["SafetyModuleCRC"] = "I0x2000:1", ["MemoryModuleCRC"] = "C12" } };
            var descriptions = new TestDescriptionManager { SafetyOptionDescription = new TestDescription { StrategyList = { strategy } } };
            var information = new DeviceInformationi950(new DeviceCommunication(controller, settings, events), descriptions, controller, settings, events);

            // 0x1234 is shown as 0x with eight hex digits, 0x00001234.
            Assert.Equal("0x00001234", information.SafetyModuleChecksum);
            Assert.Equal("Could not read from device", information.MemoryModuleChecksum);
        }

        [Fact]
        public void ValidationShowsWhyTheInstallationIsInvalid()
        {
            // No description is set, only the manager's error message.
            var descriptions = new TestDescriptionManager { ErrorMessage = "no description" };
            var validation = new ValidationViewModel(new VerificationComponent(new ChecksumCalculation()), new CommonSettingsComponent(), descriptions);

            Assert.False(validation.IsInstallationValid);
            Assert.Contains("no description", validation.ValidationMessage);
            // The message carries both the manager's error and the general invalid-installation
            // text.
            Assert.Contains("The installation is not valid.", validation.ValidationMessage);
        }
    }
}
