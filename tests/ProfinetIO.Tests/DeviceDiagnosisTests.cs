/*
 * Checks how diagnosis data from a device is decoded: a diagnosis record block in network byte
 * order, a device status reply whose entries carry their own payload length, and the alarm
 * specifier's flag bits. The first two tests build the raw bytes by hand and pass them through the
 * readers under test. The WriteEntry helper lays out one reply entry, so the test controls every
 * field.
 */
using System.IO;
using System.Linq;
using DeviceScan.Tests;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: a device's diagnosis as the status page reads it, from its diagnosis record and from the controller's device status reply.</summary>
    public class DeviceDiagnosisTests
    {
        [Fact]
        public void DiagnosisRecordInNetworkOrderGivesItsChannelDiagnosis()
        {
            byte[] block =
            {
                0x00, 0x10, 0x00, 0x12, 0x01, 0x00,     // block header: type, length 18, version 1.0
                0x00, 0x03, 0x00, 0x01,                 // slot 3, subslot 1
                0x80, 0x00, 0x08, 0x00,                 // channel 0x8000, properties
                0x80, 0x00,                             // USI: channel diagnosis
                0x00, 0x02, 0x08, 0x00, 0x00, 0x01,     // channel 2: short circuit
            };

            // The block is read big-endian: slot bytes 0x00, 0x03 give 3 and USI bytes 0x80, 0x00
            // give 0x8000. Read the other way, the slot would be 0x0300.
            DiagnosisData diagnosis = DiagnosisData.Read(new ByteData(block, TargetByteOrder.BigEndian));

            Assert.Equal(3, diagnosis.slot);
            Assert.Equal(0x8000, diagnosis.usi);
            ChannelDiagnosisData channel = diagnosis.channelDiagItems.Single();
            Assert.Equal(2, channel.channelNumber);
            Assert.Equal(1, channel.channelErrorType);
        }

        [Fact]
        public void DeviceStatusEntryOfUnknownTypeIsSkippedOverItsPayload()
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(1u); w.Write(0u);                   // command version, no error
            w.Write(0u); w.Write(1u); w.Write(0);       // device status, submodule version, no submodules
            w.Write(1u); w.Write(2);                    // diagnosis version, two entries
            // The reader does not know the type-7 entry and must step over its 8-byte payload by
            // its length field; otherwise the next entry's header would be read from those 9s.
            WriteEntry(w, 7, new byte[] { 9, 9, 9, 9, 9, 9, 9, 9 });
            WriteEntry(w, 1, new byte[] { 2, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 });   // severity 2, short circuit
            // BinaryWriter always writes little-endian, so the reply is parsed least significant
            // byte first to match.
            IServiceTagEnumerator tags = new ScanReply(TargetByteOrder.LeastSignificantByteFirst).Data(1, stream.ToArray()).GetEnumerator();
            // The enumerator is advanced once to reach the first tag before Current is read.
            tags.MoveNext();
            var command = new GetDeviceStatusCommand(new DeviceConfig { module = new DeviceModule() });

            command.Read(tags.Current, new ProfinetOnlineService());

            // Single fails if the skipped type-7 entry were also listed, so this proves only the
            // known entry is kept.
            DiagEntry entry = command.result.entries.Single();
            Assert.Equal(1, entry.diag.ChannelErrorType);
            Assert.Equal(2, entry.diag.Severity);
        }

        [Fact]
        public void AlarmSpecifierGivesSubmoduleDiagnosisStateFromBit13AndARDiagnosisStateFromBit15()
        {
            // 0x2005 sets bit 13 (0x2000) and 0x8005 sets bit 15 (0x8000). Both share the low bits
            // 0x0005, which must affect neither flag.
            var submodule = new AlarmSpecifier(0x2005);
            var ar = new AlarmSpecifier(0x8005);

            Assert.True(submodule.SubmoduleDiagnosisState);
            Assert.False(submodule.ARDiagnosisState);
            Assert.True(ar.ARDiagnosisState);
            Assert.False(ar.SubmoduleDiagnosisState);
        }

        /// <summary>
        /// Writes one status entry as 24 header bytes (type, API, slot, subslot, channel, two
        /// single bytes, direction, format, payload length) followed by the payload, all in
        /// BinaryWriter's little-endian order.
        /// </summary>
        private static void WriteEntry(BinaryWriter w, uint type, byte[] payload)
        {
            w.Write(type);
            w.Write(0u);                                // API
            w.Write((ushort)1); w.Write((ushort)1);     // slot, subslot
            w.Write((ushort)0x8000);                    // channel
            w.Write((byte)0); w.Write((byte)0);         // accumulative, reserved
            w.Write((ushort)0); w.Write((ushort)0);     // direction, format
            w.Write((uint)payload.Length);
            w.Write(payload);
        }
    }
}
