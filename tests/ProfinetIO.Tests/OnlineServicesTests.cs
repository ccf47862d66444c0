/*
 * Feeds hand-built reply bytes to the online service readers and decoders and checks what they
 * make of them. Diagnosis replies are built record by record with WriteAlarm and wrapped as the
 * first tag of a scan reply in least-significant-byte-first order. Identification data records are
 * built word by word in big-endian order, and the status decoder is checked on whole 32-bit
 * values.
 */
using System;
using System.IO;
using System.Linq;
using DeviceScan.Tests;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using _3S.ElreVia.ProfinetIO.OnlineStatus;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: the online service commands read the controller's replies.</summary>
    public class OnlineServicesTests
    {
        private static IServiceTagReader Tag(byte[] content)
        {
            // The enumerator is advanced once and its first tag is returned, so each reply here is
            // read as one tag.
            IServiceTagEnumerator tags = new ScanReply(TargetByteOrder.LeastSignificantByteFirst).Data(1, content).GetEnumerator();
            tags.MoveNext();
            return tags.Current;
        }

        /// <summary>One alarm record of the diagnosis list: 32 fixed bytes, then the user data after its identifier.</summary>
        private static void WriteAlarm(BinaryWriter w, ushort slot, byte[] userData)
        {
            // The fixed part is 4+1+1+2+1+1+2+4+2+2+4+4+2+2 = 32 bytes; the length field written
            // after the two type bytes counts the user data plus 2.
            w.Write(60u);                       // time stamp, seconds since 1970
            w.Write((byte)0);                   // sub type
            w.Write((byte)1);                   // type
            w.Write((ushort)(userData.Length + 2));
            w.Write((byte)1);
            w.Write((byte)0);
            w.Write((ushort)PNAlarmType.DIAGNOSIS);
            w.Write(0u);                        // API
            w.Write(slot);
            w.Write((ushort)1);                 // subslot
            w.Write(0x30u);                     // module ident
            w.Write(0x31u);                     // submodule ident
            w.Write((ushort)0x8001);            // alarm specifier
            w.Write((ushort)0x8000);            // user structure identifier
            w.Write(userData);
            // Pads the user data to a multiple of 4: 7 bytes get 1 zero byte, 2 bytes get 2, and 8
            // bytes get none because the outer modulo turns 4 into 0.
            w.Write(new byte[(4 - userData.Length % 4) % 4]);
        }

        [Fact]
        public void DiagnosisListOfApiVersion2IsReadRecordByRecordOverItsPaddingAndItsChannelDiagnosisDecoded()
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write((ushort)0);                 // count 0: the list of API version 2 follows
            w.Write((ushort)0);
            w.Write(2u);
            // Seven bytes of user data, so one pad byte follows; the next record only reads as
            // slot 4 if the reader steps over that byte.
            WriteAlarm(w, 3, new byte[] { 0, 3, 0x08, 0, 0, 1, 7 });   // channel 3: short circuit, then a stray byte
            WriteAlarm(w, 4, new byte[] { 9, 9 });
            var command = new GetDiagCommand { Slot = 3, Subslot = 1 };

            Assert.True(command.Read(Tag(stream.ToArray()), new ProfinetOnlineService()));

            Assert.Equal(2, command.Alarms.Count);
            AlarmNotification first = command.Alarms[0];
            Assert.Equal(new DateTime(1970, 1, 1, 0, 1, 0), first.AlarmTime);
            Assert.Equal(PNAlarmType.DIAGNOSIS, first.AlarmType);
            Assert.Equal(3, first.Slot);
            Assert.Equal(0x31u, first.SubmoduleIdent);
            Assert.Equal(0x8000, first.UserStructIdentifier);
            // AlarmData keeps the 7 user bytes without the padding; the payload decoder still
            // yields a single diagnosis item with one channel entry, so the seventh byte starts no
            // further entry.
            Assert.Equal(7, first.AlarmData.Length);
            var diagnosis = (DiagnosisItem)AlarmPayload.Read(first).Single();
            Assert.Equal(3, diagnosis.channelDiags.Single().channelNumber);
            Assert.Equal(1, diagnosis.channelDiags.Single().channelErrorType);
            Assert.Equal(4, command.Alarms[1].Slot);
            Assert.Equal(new byte[] { 9, 9 }, command.Alarms[1].AlarmData);
        }

        [Fact]
        public void DiagnosisListCutShortIsReportedAsAnInvalidResponse()
        {
            // A count of 1 selects the fixed-size records, but the reply ends inside the first one.
            byte[] reply = { 1, 0, 60, 0, 0, 0, 0, 1 };

            // xUnit's Assert.Throws matches the exact type, so Read must throw Exception itself,
            // not a subclass of it.
            Exception e = Assert.Throws<Exception>(() => new GetDiagCommand().Read(Tag(reply), new ProfinetOnlineService()));

            Assert.StartsWith("GetAlarm-Service: Invalid Response Data", e.Message);
        }

        /// <summary>A real identification data record as a device sends it (big endian).</summary>
        private static PELTELOR.ElreVia.ProfinetIO.Scan.ByteData RealIdentification(byte versionLow, params ushort[] words)
        {
            // Header bytes: block type 0x0013, block length 0, version high 1 and the given low
            // byte; each word then follows high byte first, so 0x3A00 becomes 0x3A, 0x00.
            var bytes = new System.Collections.Generic.List<byte> { 0x00, 0x13, 0x00, 0x00, 0x01, versionLow };
            foreach (ushort word in words)
            {
                bytes.Add((byte)(word >> 8));
                bytes.Add((byte)word);
            }
            return new PELTELOR.ElreVia.ProfinetIO.Scan.ByteData(bytes.ToArray(), TargetByteOrder.BigEndian);
        }

        [Fact]
        public void RealIdentificationDataGivesSlotsAndSubslotsByAPIAndRefusesOtherOrCutRecords()
        {
            // version 1.1: two APIs; API 0 has slot 0 (module 0x30, subslots 1 and 0x8000), API 0x3A00 slot 2
            RealIdentificationData v11 = RealIdentificationData.Read(RealIdentification(1,
                2,
                0, 0, 1, 0, 0, 0x30, 2, 1, 0, 0x31, 0x8000, 0, 0x32,
                0, 0x3A00, 1, 2, 0, 0x40, 1, 1, 0, 0x41));
            // Trace of the words: API count 2; API 0 as two words, 1 slot, slot 0, module 0x30 as
            // two words, 2 subslots (1 with 0x31, 0x8000 with 0x32); then API 0x3A00, 1 slot, slot
            // 2, module 0x40, 1 subslot 1 with 0x41.
            Assert.Equal(new uint[] { 0, 0x3A00 }, v11.APIs.Select(a => a.api).ToArray());
            RealIdentificationData.SlotIdent slot0 = v11.APIs[0].slots.Single();
            Assert.Equal(0x30u, slot0.moduleIdentNr);
            Assert.Equal(new ushort[] { 1, 0x8000 }, slot0.subslots.Select(s => s.subslot).ToArray());
            Assert.Equal(0x32u, slot0.subslots[1].submoduleIdentNr);
            Assert.Equal((ushort)2, v11.APIs[1].slots.Single().slot);

            // version 1.0: no API level, the slots count as API 0
            RealIdentificationData v10 = RealIdentificationData.Read(RealIdentification(0, 1, 3, 0, 0x50, 0));
            // Words for version 1.0: slot count 1, slot 3, module 0x50 as two words, 0 subslots.
            Assert.Equal(0u, v10.APIs.Single().api);
            Assert.Equal((ushort)3, v10.APIs[0].slots.Single().slot);

            // A version 1.1 record whose only slot ends before its module ident, then a record
            // with block type 0x0020: both give null, not a partial result or an exception.
            Assert.Null(RealIdentificationData.Read(RealIdentification(1, 1, 0, 0, 1, 0)));
            Assert.Null(RealIdentificationData.Read(new PELTELOR.ElreVia.ProfinetIO.Scan.ByteData(new byte[] { 0x00, 0x20, 0x00, 0x02, 0x01, 0x00, 0x00, 0x00 }, TargetByteOrder.BigEndian)));
        }

        [Fact]
        public void PNIOStatusOfARecordErrorNamesServiceClassAndCode()
        {
            // Each value splits into four bytes read left to right; for 0xDE80B000 the expected
            // text ties 0xDE to Read, 0x80 to PNIORW, 0xB0 to the access class with code 0, and
            // 0x00 to error code 2. A class code with no text, as in 0xC7, shows as code 0x7;
            // under PNIO (0x81) error code 1 is shown raw; 0 alone gives OK.
            Assert.Equal("Read, PNIORW, access: invalid index, error code 2: 0x00", PNIOStatusDecoder.Decode(0xDE80B000));
            Assert.Equal("Write, PNIORW, application: feature not supported, error code 2: 0x00", PNIOStatusDecoder.Decode(0xDF80A900));
            Assert.Equal("Read, PNIORW, resource: code 0x7, error code 2: 0x01", PNIOStatusDecoder.Decode(0xDE80C701));
            Assert.Equal("Connect, PNIO, error code 1: 0x3C, error code 2: 0x02", PNIOStatusDecoder.Decode(0xDB813C02));
            Assert.Equal("OK", PNIOStatusDecoder.Decode(0));
        }
    }
}
