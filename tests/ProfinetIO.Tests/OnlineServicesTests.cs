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
            IServiceTagEnumerator tags = new ScanReply(TargetByteOrder.LeastSignificantByteFirst).Data(1, content).GetEnumerator();
            tags.MoveNext();
            return tags.Current;
        }

        /// <summary>One alarm record of the diagnosis list: 32 fixed bytes, then the user data after its identifier.</summary>
        private static void WriteAlarm(BinaryWriter w, ushort slot, byte[] userData)
        {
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

            Exception e = Assert.Throws<Exception>(() => new GetDiagCommand().Read(Tag(reply), new ProfinetOnlineService()));

            Assert.StartsWith("GetAlarm-Service: Invalid Response Data", e.Message);
        }
    }
}
