/*
 * Tests the ControllerPlatform services (module handler, device commands, error management and
 * logbook resolver), reached through the SystemManager, against the controller that
 * EngineeringSystem simulates. Each test first queues command status values, stores exported files
 * under their paths or sets a description. It then calls a service with a device object whose
 * every member returns null or zero. Finally it checks the results and the writes recorded in
 * EngineeringSystem.CommandWrites. The constructor resets that shared static state, and
 * LogbookFileWith and Entry build logbook files byte by byte.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DorsaVo;
using DorsaVo.ErrorManagement;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement;
using Lanrovel.Model.Device;
using Xunit;

namespace ControllerPlatformAndSliceIO.Tests
{
    /// <summary>
    /// Uses the "Engineering system" collection, which has parallelization disabled, because every
    /// test reads and writes the static EngineeringSystem fields.
    /// </summary>
    [Collection("Engineering system")]
    public class ControllerPlatformTests
    {
        private const string LogbookFile = "/tmp/Logbook/logbook_export.bin";

        /// <summary>
        /// Made without an answer function, so every member of this device returns null or zero;
        /// the connection manager answers with the same connection whatever device it is given.
        /// </summary>
        private readonly IDevice device = Fake<IDevice>.Create();

        public ControllerPlatformTests()
        {
            // The static fields keep whatever the previous test left, such as queued states,
            // stored files or a cleared Connected flag, so each test starts from a reset.
            EngineeringSystem.Reset();
        }

        [Fact]
        public void TheModuleInformationIsExportedByTheControllerAndReadAsAComponentTree()
        {
            // One poll answers 1 before the queue runs empty; later polls get 0.
            EngineeringSystem.CommandStates.Enqueue(1);
            // Instance ids appear as "0x1", "0x1A" and lowercase "1b" without a prefix, and the
            // test expects all of them to be read as hexadecimal, so 0x1B below finds the Axis
            // entry. The parent of the axis appears only in the ApplicationView nesting 0x1, 0x1A,
            // 0x1B, so the expected parent 0x1A must come from there.
            EngineeringSystem.Files["/tmp/ModuleHandler/lmh_export.xml"] = Encoding.UTF8.GetBytes(
                "<Lmh><Components>" +
                "<Component><Name>Controller</Name><InstanceID>0x1</InstanceID><ComponentType>101</ComponentType></Component>" +
                "<Component><Name>EtherCAT</Name><InstanceID>0x1A</InstanceID><ComponentType>202</ComponentType></Component>" +
                "<Component><Name>Axis</Name><InstanceID>1b</InstanceID><ComponentType>402</ComponentType><CommunicationPath>ecat/1001</CommunicationPath></Component>" +
                "</Components><ApplicationView><Component><InstanceID>0x1</InstanceID>" +
                "<Component><InstanceID>0x1A</InstanceID><Component><InstanceID>0x1B</InstanceID></Component></Component>" +
                "</Component></ApplicationView></Lmh>");
            var moduleHandler = SystemManager.GetService<IModuleHandler>();

            var moduleInformation = moduleHandler.UploadModuleInformation(device, CancellationToken.None).Result;

            // Single also checks that there was exactly one write: subindex 0x32 with the byte
            // value 1.
            Assert.Equal(Tuple.Create(0x32, (object)(byte)1), EngineeringSystem.CommandWrites.Single());
            var axis = moduleHandler.GetComponent(moduleInformation, 0x1B);
            Assert.Equal("Axis", axis.Name);
            Assert.Equal(0x1Au, axis.ParentInstanceId);
            Assert.Equal("ecat/1001", axis.CommunicationPath);
            // The component type 402 of the Axis entry is expected to be named "Motion Axis".
            Assert.Equal("Motion Axis", SystemManager.GetService<ILogbookResolver>().GetComponentTypeName(axis));
            // The device component is the root of the nesting, the Controller with id 0x1, two
            // levels above the axis.
            Assert.Equal("Controller", moduleHandler.GetDeviceComponent(moduleInformation, axis).Name);
            // A null instance id gives null, while null module information throws.
            Assert.Null(moduleHandler.GetComponent(moduleInformation, null));
            Assert.Throws<ArgumentNullException>(() => moduleHandler.GetComponent(null, 1));
        }

        [Fact]
        public void WithoutTheExportedFileOrWithAFailingCommandNoModuleInformationIsRead()
        {
            var moduleHandler = SystemManager.GetService<IModuleHandler>();
            // No file is stored yet, so the upload yields null even though the empty queue lets
            // the command end on its first poll.
            Assert.Null(moduleHandler.UploadModuleInformation(device, CancellationToken.None).Result);

            EngineeringSystem.Files["/tmp/ModuleHandler/lmh_export.xml"] = Encoding.UTF8.GetBytes("<Lmh/>");
            // Now the file exists, but the command answers status 3 on its first poll, which is
            // expected to fail the upload.
            EngineeringSystem.CommandStates.Enqueue(3);
            Assert.Null(moduleHandler.UploadModuleInformation(device, CancellationToken.None).Result);
        }

        [Fact]
        public void ADeviceCommandReportsItsProgressAndFailures()
        {
            var commands = SystemManager.GetService<IDeviceCommands>();
            var progress = new List<int>();
            var command = commands.CreateDeviceCommand(device, DeviceCommand.StartApplicationCommand);
            command.ProgressChanged += (sender, e) => progress.Add(command.Progress);
            // Queues 2, 45 and 1; after them, Read answers 0.
            new byte[] { 2, 45, 1 }.ToList().ForEach(EngineeringSystem.CommandStates.Enqueue);

            Assert.True(command.ExecuteWithProgressObservation());
            // Three progress reports are expected: 2 and 45 as queued, then 100 for the end of the
            // command.
            Assert.Equal(new[] { 2, 45, 100 }, progress);
            Assert.Equal(0x2C, EngineeringSystem.CommandWrites.Single().Item1);

            // The same command object is run again: status 19 is expected to give the error object
            // "Error 19", and status 4 below gives "Failure".
            EngineeringSystem.CommandStates.Enqueue(19);
            Assert.False(command.ExecuteWithProgressObservation());
            Assert.Equal("Error 19", command.ErrorObject);

            EngineeringSystem.CommandStates.Enqueue(4);
            Assert.False(command.Execute());
            Assert.Equal("Failure", command.ErrorObject);

            // The write result carries this text as its error, and the command is expected to pass
            // it on as its error object.
            EngineeringSystem.WriteError = "Access denied";
            Assert.False(command.Execute());
            Assert.Equal("Access denied", command.ErrorObject);

            // With Connected false the connection manager returns null, which the command reports
            // as not online.
            EngineeringSystem.Connected = false;
            Assert.False(command.Execute());
            Assert.Equal("Device is not online.", command.ErrorObject);
        }

        [Fact]
        public void TheLogbookIsExportedUploadedAndItsEventTextsResolvedFromTheDescription()
        {
            // One entry with text list 5, event 18 and the Signed16 parameter -7; version 0x1002
            // is expected to load although its checksum bytes are zero.
            EngineeringSystem.Files[LogbookFile] = LogbookFileWith(0x1002, Entry(textList: 5, eventId: 18, parameter: BitConverter.GetBytes((short)-7)));
            // The RID "Err_5.18" is expected to pair this text with text list 5 and event 18 of
            // the entry.
            EngineeringSystem.Description = DescriptionWithEvent("Err_5.18", "Overcurrent %d A in %s");
            var errorManagement = SystemManager.GetService<IErrorManagement>();
            var states = new List<LoadState>();
            EventHandler<LoadLogbookStateChangedEventArgs> changed = (sender, e) => states.Add(e.State);
            errorManagement.LoadLogbookStateChanged += changed;
            try
            {
                var logbook = errorManagement.UploadLogbook(device, CancellationToken.None, null).Result;

                // The upload is expected to write two commands: first 0x24, then 0x25.
                Assert.Equal(new[] { 0x24, 0x25 }, EngineeringSystem.CommandWrites.Select(write => write.Item1));
                Assert.Equal(LoadState.Finished, states.Last());
                var resolver = SystemManager.GetService<ILogbookResolver>();
                var item = resolver.ResolveLogbook(device, logbook, null).Items.Single();
                // The single %d takes the parameter -7; there is no second parameter, so %s stays
                // as written.
                Assert.Equal("Overcurrent -7 A in %s", resolver.ResolveEventText(device, item, CultureInfo.InvariantCulture));
                // Text list 5 fills the upper 16 bits and event 18 (0x12) the lower 16 bits: 5 *
                // 65536 + 18 = 0x00050012.
                Assert.Equal("0x00050012", resolver.GetFormattedEventId(item.Item, CultureInfo.InvariantCulture));
                Assert.Equal("Warning", resolver.GetSeverityText(item.Item));
                // The counter 3 comes from the value written by Entry.
                Assert.Equal("3", resolver.GetCounter(item.Item, CultureInfo.InvariantCulture));
            }
            finally
            {
                errorManagement.LoadLogbookStateChanged -= changed;
            }
        }

        [Fact]
        public void ALogbookIsCheckedAgainstItsChecksumAndASignedByteKeepsItsSign()
        {
            // The same kind of entry, but with the single byte 0xFF as Signed8 and version 0x1001,
            // whose zero checksum bytes are expected to make the first upload fail.
            var file = LogbookFileWith(0x1001, Entry(textList: 5, eventId: 18, parameter: new byte[] { 0xFF }, dataType: ParameterDataType.Signed8));
            EngineeringSystem.Files[LogbookFile] = file;
            EngineeringSystem.Description = DescriptionWithEvent("Err_5.18", "Overcurrent %d A");
            var errorManagement = SystemManager.GetService<IErrorManagement>();
            Assert.Null(errorManagement.UploadLogbook(device, CancellationToken.None, null).Result);

            // The checksum is calculated over the file while bytes 4 to 7 are still zero, then
            // written into those bytes, and after that the upload succeeds.
            BitConverter.GetBytes(LogbookChecksum.CalculateChecksum(file)).CopyTo(file, 4);
            var logbook = errorManagement.UploadLogbook(device, CancellationToken.None, null).Result;

            var resolver = SystemManager.GetService<ILogbookResolver>();
            var item = resolver.ResolveLogbook(device, logbook, null).Items.Single();
            // 0xFF read as Signed8 is -1, not 255.
            Assert.Equal("Overcurrent -1 A", resolver.ResolveEventText(device, item, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ALogbookThatCannotBeLoadedGivesNoLogbookAndAFailedState()
        {
            var errorManagement = SystemManager.GetService<IErrorManagement>();
            var messages = new List<string>();
            EventHandler<LoadLogbookStateChangedEventArgs> changed = (sender, e) => { if (e.State == LoadState.Failed) messages.Add(e.Message); };
            errorManagement.LoadLogbookStateChanged += changed;
            try
            {
                // One Failed message per upload, in this order: no file, then version 0x1003, then
                // status 5 with that file still stored, then no connection.
                Assert.Null(errorManagement.UploadLogbook(device, CancellationToken.None, null).Result);
                EngineeringSystem.Files[LogbookFile] = LogbookFileWith(0x1003);
                Assert.Null(errorManagement.UploadLogbook(device, CancellationToken.None, null).Result);
                EngineeringSystem.CommandStates.Enqueue(5);
                Assert.Null(errorManagement.UploadLogbook(device, CancellationToken.None, null).Result);
                EngineeringSystem.Connected = false;
                Assert.Null(errorManagement.UploadLogbook(device, CancellationToken.None, null).Result);

                Assert.Equal(new[] { "Uploading logbook packages failed", "Invalid logbook version", "Exporting logbook packages failed", "Device is not online." }, messages);
            }
            finally
            {
                errorManagement.LoadLogbookStateChanged -= changed;
            }
        }

        [Fact]
        public void TargetGroupsComeFromThePanelDescriptionAndNameTheEntriesThroughTheirMapping()
        {
            var errorManagement = SystemManager.GetService<IErrorManagement>();
            EngineeringSystem.Description = DescriptionWithEvent("Err_1.1", "Event");
            // The description has an error list but no target groups yet, which is expected to
            // throw.
            Assert.Throws<InvalidOperationException>(() => errorManagement.GetTargetGroups(device));

            // Group 2 is named "Service", and the mapping turns target group 9 into group 2, so an
            // entry with TargetGroup 9 resolves from 9 to 2 to "Service".
            var groups = EngineeringSystem.Description.ErrorList.CreateChild<LXDLogbookTargetGroups>();
            var group = groups.CreateChild<LXDTargetGroup>();
            group.Id = 2;
            group.CDATA = "Service";
            var mapping = groups.CreateChild<LXDLanrovelTargetGroupMapping>();
            mapping.LanrovelTargetGroup = 9;
            mapping.TargetGroup = 2;

            var configuration = errorManagement.GetTargetGroups(device);
            var entry = new LogbookItem(new Logbook(0x1002)) { TargetGroup = 9 };
            Assert.Equal("Service", SystemManager.GetService<ILogbookResolver>().ResolveTargetGroupName(entry, configuration, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ADataEventMonitorRecordIsReadAndItsChecksumChecked()
        {
            // The record holds bytes 0, 3 and 1, then 0x12 and 5 as ushorts, 1000 and 0 as uints,
            // and bytes 1 and 0, which makes 17 bytes, followed by the uint sum of those bytes.
            var record = new MemoryStream();
            var writer = new BinaryWriter(record);
            writer.Write((byte)0);
            writer.Write((byte)3);
            writer.Write((byte)1);
            writer.Write((ushort)0x12);
            writer.Write((ushort)0x5);
            writer.Write(1000u);
            writer.Write(0u);
            writer.Write((byte)1);
            writer.Write((byte)0);
            var data = record.ToArray();
            // data is taken before the sum is written, so the sum covers only the 17 record bytes:
            // 0+3+1+0x12+0+5+0+0xE8+3+0+0+0+0+0+0+1+0 = 263.
            writer.Write((uint)data.Sum(value => value));
            var buffer = record.ToArray();
            var reader = SystemManager.GetService<IErrorManagement>().GetDataEventMonitorReader(CultureInfo.InvariantCulture);

            Assert.True(reader.ReadDataEventMonitor(buffer));
            Assert.True(reader.CheckChecksum(buffer));
            Assert.Equal(3, reader.DataEventMonitor.EventLocation);
            // Flipping the low bit of byte 3 turns 0x12 into 0x13, so the sum becomes 264 and no
            // longer matches the stored 263.
            buffer[3] ^= 1;
            Assert.False(reader.CheckChecksum(buffer));
        }

        /// <summary>
        /// A description in the en-US culture whose error list holds one error; the RID names the
        /// text list and event as in "Err_5.18", and CDATA holds the format text.
        /// </summary>
        private static LXDDevice DescriptionWithEvent(string rid, string text)
        {
            var description = new LXDDevice(new LXD { Culture = CultureInfo.GetCultureInfo("en-US") });
            var error = description.CreateChild<LXDErrorList>().CreateChild<LXDError>();
            error.RID = rid;
            error.CDATA = text;
            return description;
        }

        /// <summary>
        /// Writes a header of 4+4+4+4+8+8+4+4 = 40 bytes and then the entries as given; no checksum
        /// is calculated here, so bytes 4 to 7 stay zero.
        /// </summary>
        private static byte[] LogbookFileWith(uint version, params byte[][] entries)
        {
            var file = new MemoryStream();
            var writer = new BinaryWriter(file);
            writer.Write(version);
            writer.Write(0u);
            writer.Write(0u);
            // 40 is also the length of this header.
            writer.Write(40u);
            writer.Write(0ul);
            writer.Write(0ul);
            // The entry count: 1 for one Entry, 0 when none is given.
            writer.Write((uint)entries.Length);
            writer.Write(0u);
            // Each entry array is written as raw bytes, with no length prefix.
            entries.ToList().ForEach(writer.Write);
            return file.ToArray();
        }

        /// <summary>An entry of version 2 (severity warning, event counter 3) with one parameter, Signed16 unless given.</summary>
        private static byte[] Entry(ushort textList, ushort eventId, byte[] parameter, ParameterDataType dataType = ParameterDataType.Signed16)
        {
            var entry = new MemoryStream();
            var writer = new BinaryWriter(entry);
            writer.Write((ushort)0);
            writer.Write(1u);
            writer.Write((byte)2);
            writer.Write((byte)0);
            writer.Write((byte)1);
            writer.Write(textList);
            writer.Write(7u);
            writer.Write((ushort)0);
            writer.Write(eventId);
            // The 3 that the logbook test reads back as the counter.
            writer.Write((ushort)3);
            writer.Write((byte)0x02);
            writer.Write((ushort)0);
            writer.Write(0u);
            writer.Write(0u);
            writer.Write((byte)1);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            // The data type, then the parameter length as one byte, then the parameter bytes
            // themselves, so the Signed16 -7 takes two bytes and the Signed8 0xFF one byte.
            writer.Write((ushort)dataType);
            writer.Write((byte)parameter.Length);
            writer.Write(parameter);
            writer.Write(0u);
            return entry.ToArray();
        }
    }
}
