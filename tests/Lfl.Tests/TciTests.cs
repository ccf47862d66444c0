/*
 * Tests TCI hand-over files: TPFReader parsing at document versions 1.0 and 1.1, its rejection of
 * broken files, and device equality. It also tests TCIManager reading a file named in the start
 * arguments and a file passed on by a later application instance. Tpf is a format string with
 * placeholders for the document version, the conformance class name, the first device's IPAddress
 * value and the module's IsSelected flag. WriteTpf fills it as version 1.1, class C2, module
 * unselected, and writes it to a unique temp file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;
using Lanrovel.Engineering.TCI.Contracts.Services;
using Lanrovel.Implementations.TCI;
using Lanrovel.Implementations.TCI.TPF;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace Lfl.Tests
{
    public class TciTests
    {
        /// <summary>
        /// The first device has two parameters, one with an empty value, and one module; the second
        /// device has no IsSelected attribute, parameters or modules.
        /// </summary>
        private const string Tpf =
            "<tpf:InvocationInterface xmlns:tpf=\"http://www.profibus.com/TCI/2006/03/TPF\" xmlns:prim=\"http://www.profibus.com/TCI/2006/03/Primitives\">" +
            "<prim:DocumentInfo Version=\"{0}\"/><tpf:ConformanceClass Name=\"{1}\"><tpf:OptionalFeature Name=\"Identify\"/></tpf:ConformanceClass>" +
            "<tpf:General CurrentLanguage=\"en\" ProjectRelatedPath=\"p\" PlcID=\"1\" PlcName=\"PLC\" SchemaPath=\"s\" DisplayNameES=\"ES\" BusCategory=\"Profibus\"/>" +
            "<tpf:SubsystemList><tpf:SubsystemItem ID=\"100\" Name=\"Net\" BusCategory=\"PROFINET\"><tpf:DeviceList>" +
            "<tpf:DeviceItem DeviceReference=\"dev1\" Name=\"Drive 1\" IsSelected=\"true\"><tpf:ParameterList>" +
            "<tpf:ParameterItem Name=\"IPAddress\" Value=\"{2}\"/><tpf:ParameterItem Name=\"Empty\" Value=\"\"/></tpf:ParameterList>" +
            "<tpf:ModuleList><tpf:ModuleItem Name=\"Slot 1\" ModuleReference=\"m1\" IsSelected=\"{3}\"/></tpf:ModuleList></tpf:DeviceItem>" +
            "<tpf:DeviceItem DeviceReference=\"dev2\" Name=\"Drive 2\"/></tpf:DeviceList></tpf:SubsystemItem></tpf:SubsystemList></tpf:InvocationInterface>";

        private static FileInfo WriteTpf(string ipAddress)
        {
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), "Lfl.Tests." + Guid.NewGuid() + ".tpf"));
            File.WriteAllText(file.FullName, string.Format(Tpf, "1.1", "C2", ipAddress, "false"));
            return file;
        }

        [Fact]
        public void HandOverFilesOfTheStartAndOfLaterInstancesBecomeConnectionsOfTheSelectedDevices()
        {
            // The /tci argument is added before the manager is fetched from the shared system.
            var startFile = WriteTpf("127.0.0.1");
            StartArguments.Add("/tci", startFile.FullName);
            var manager = LflSystem.Get<ITCIManager>();

            Assert.True(manager.TCIActive);
            // The start file must have been deleted once it was read.
            Assert.False(File.Exists(startFile.FullName));
            // Both devices are listed though only dev1 is selected; the single connection belongs
            // to dev1, and its id is "TCI.", the device reference, "#" and then the file's XML
            // text.
            Assert.Equal(new[] { "dev1", "dev2" }, manager.Devices.Select(d => d.DeviceReference));
            var connection = manager.GetConnections().Single();
            Assert.Equal("301b9fa6-59e6-4e93-aed5-ca6b717cab2b", connection.ChannelId);
            Assert.StartsWith("TCI.dev1.#<tpf:InvocationInterface", connection.ConnectionId);

            var device = new Mock<IDevice>().Object;
            // Raising DeviceAdded on the device manager double must make the manager select that
            // device in the navigator.
            LflSystem.DeviceManager.Raise(m => m.DeviceAdded += null, new DeviceEventArgs(device));
            LflSystem.Navigator.Verify(n => n.SelectElement(device));

            // A later instance started in the profinet mode hands its file over.
            var read = new ManualResetEventSlim();
            // The test waits up to ten seconds for ConnectionsRead, so the hand-over can be read
            // after ActivateApplication has returned.
            manager.ConnectionsRead += (s, e) => read.Set();
            var laterFile = WriteTpf("127.0.0.2");
            Assert.True(SingleApplicationManager.ActivateApplication("Lanrovel.EASYStarter.TCI", new[] { "/tci-profinet", laterFile.FullName }));
            Assert.True(read.Wait(10000));
            connection = manager.GetConnections().Single();
            Assert.Equal("127.0.0.2", connection.ConnectionId);
            Assert.Equal("{4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA}", connection.ChannelId);
        }

        [Fact]
        public void ReaderFollowsTheDocumentVersionAndRejectsBrokenFiles()
        {
            // "v1.0" is read as not 1.1. BusCategory then comes from General ("Profibus") rather
            // than the subsystem, and DisplayNameES and ModuleReference stay null. The empty
            // parameter is dropped, and the selected module makes the selection module level.
            var tpf = TPFReader.ReadTPF(string.Format(Tpf, "v1.0", "C1", "127.0.0.1", "true"), false);
            Assert.False(tpf.DocumentInfo.IsVersion1Dot1);
            Assert.Equal("Profibus", tpf.Subsystems[0].BusCategory);
            Assert.Null(tpf.General.DisplayNameEngineeringSystem);
            var device = tpf.Subsystems[0].Devices[0];
            Assert.Equal(new[] { "IPAddress" }, device.Parameters.Select(p => p.Name));
            Assert.Null(device.Modules[0].ModuleReference);
            Assert.Equal(Level.Module, tpf.SelectedItem.Level);
            Assert.Equal(new[] { "Identify" }, tpf.ConformanceClass.OptionalFeatures);

            // At 1.1 the subsystem's own BusCategory and DisplayNameES are read, and with
            // IsSelected false the selection stays at device level.
            tpf = TPFReader.ReadTPF(string.Format(Tpf, "1.1", "C3", "127.0.0.1", "false"), true);
            Assert.Equal("PROFINET", tpf.Subsystems[0].BusCategory);
            Assert.Equal("ES", tpf.General.DisplayNameEngineeringSystem);
            Assert.Equal(Level.Device, tpf.SelectedItem.Level);

            // Rejected: version 1.0 with true as second argument, class name C9, unparsable XML,
            // and a missing SubsystemList, which raises TpfMissingElementException, a TCIException
            // subtype; C1, C2 and C3 are accepted.
            Assert.Throws<TCIException>(() => TPFReader.ReadTPF(string.Format(Tpf, "1.0", "C1", "x", "true"), true));
            Assert.Throws<TCIException>(() => TPFReader.ReadTPF(string.Format(Tpf, "1.1", "C9", "x", "true"), false));
            Assert.Throws<TCIException>(() => TPFReader.ReadTPF("<broken", false));
            var missing = Assert.Throws<TpfMissingElementException>(() => TPFReader.ReadTPF(string.Format(Tpf, "1.1", "C1", "x", "true").Replace("SubsystemList", "Other"), false));
            Assert.IsAssignableFrom<TCIException>(missing);
        }

        // A selection flag other than true or false is a broken file; two devices that compare
        // equal find each other in a hash set; without a hand-over file there are no devices.
        [Fact]
        public void ReaderRejectsANumericSelectionFlagAndManagerWithoutFileHasNoDevices()
        {
            Assert.Throws<TCIException>(() => TPFReader.ReadTPF(string.Format(Tpf, "1.1", "C1", "x", "1"), false));

            // The two devices differ only in Name, yet they compare equal and are found in the
            // hash set, so neither equality nor hashing depends on the name.
            var device = TPFReader.ReadTPF(string.Format(Tpf, "1.1", "C1", "x", "true"), false).Subsystems[0].Devices[0];
            var renamed = TPFReader.ReadTPF(string.Format(Tpf, "1.1", "C1", "x", "true").Replace("Drive 1", "Drive A"), false).Subsystems[0].Devices[0];
            Assert.Equal(device, renamed);
            Assert.Contains(renamed, new System.Collections.Generic.HashSet<ITpfDeviceItem> { device });

            Assert.Empty(new TCIManager().Devices);
        }
    }
}
