/*
 * Drives IGciManager against a simulated GCI device that records each service code and request and
 * can alter its replies. The tests check that files are read in blocks sized from the device's
 * segment size, with 28 header bytes of the segment taken by TCP devices. They also check that log
 * texts are requested in a given language and that a reply not matching its request fails the
 * service. Further tests check that short reads and short writes stop and still close the file,
 * and that a device going idle loses its cached connection.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace Gci.Tests
{
    public class GciManagerTests
    {
        /// <summary>
        /// Bytes numbered 1 to 40, so a block placed at the wrong offset would show in the
        /// comparison.
        /// </summary>
        private static readonly byte[] Content = Enumerable.Range(1, 40).Select(i => (byte)i).ToArray();

        /// <summary>
        /// Collects what ReadFile writes through the BinaryWriter and returns the success flag
        /// separately.
        /// </summary>
        private static byte[] ReadFile(IGciManager manager, IGciConnection connection, string name, out bool success)
        {
            var stream = new MemoryStream();
            success = manager.ReadFile(connection, name, new BinaryWriter(stream));
            return stream.ToArray();
        }

        [Fact]
        public void FileIsReadFromTheDeviceInBlocksOfItsSegmentSize()
        {
            var gciDevice = new GciDevice { SegmentSize = 16 };
            gciDevice.Files["FFS1:/par.gdc"] = Content;
            IDevice device = GciSystem.CreateDevice(gciDevice);
            var manager = GciSystem.Get<IGciManager>();

            IGciConnection connection = manager.GetGciConnection(device);
            byte[] read = ReadFile(manager, connection, "FFS1:/par.gdc", out bool success);

            Assert.True(success);
            Assert.Equal(Content, read);
            // Size, open, the segment size, three blocks of 16 bytes at most, close.
            Assert.Equal(new byte[] { 154, 142, 209, 144, 144, 144, 143 }, gciDevice.Services);
            // The last request is the close; its 32-bit value at offset 12 is
            // GciDevice.FileHandle, so the file that was opened is the one closed.
            Assert.Equal(GciDevice.FileHandle, System.BitConverter.ToUInt32(gciDevice.Requests.Last(), 12));
            // Reading also calls ResumeDataChange(false) on the communication at least once.
            GciSystem.Communication.Verify(c => c.ResumeDataChange(false), Times.AtLeastOnce());
        }

        [Fact]
        public void TcpDevicesCountTheHeaderInsideTheirSegment()
        {
            // The same segment size: a TCP device (type E94...) takes 28 header bytes from it.
            var tcp = new GciDevice { SegmentSize = 48, DeviceType = "E94AMHE" };
            var other = new GciDevice { SegmentSize = 48 };
            tcp.Files["a"] = other.Files["a"] = Content;
            var manager = GciSystem.Get<IGciManager>();

            ReadFile(manager, manager.GetGciConnection(GciSystem.CreateDevice(tcp)), "a", out bool tcpSuccess);
            ReadFile(manager, manager.GetGciConnection(GciSystem.CreateDevice(other)), "a", out bool otherSuccess);

            Assert.True(tcpSuccess && otherSuccess);
            // On the TCP device 48 - 28 = 20 bytes fit in a block, so 40 bytes take 2 reads; the
            // other device carries 48 per block and needs one read.
            Assert.Equal(2, tcp.Services.Count(s => s == 144));
            Assert.Equal(1, other.Services.Count(s => s == 144));
        }

        [Fact]
        public void LogTextOfAnErrorCodeIsAskedForInTheGivenLanguage()
        {
            var gciDevice = new GciDevice();
            gciDevice.LogTexts[0x1234] = "Overcurrent";
            var manager = GciSystem.Get<IGciManager>();
            IGciConnection connection = manager.GetGciConnection(GciSystem.CreateDevice(gciDevice));

            // The expected text ends in /2, so the language number reaches the device with the
            // request.
            Assert.Equal("Overcurrent/2", manager.GetLogText(connection, 0x1234, 2).LogText);
        }

        [Fact]
        public void ReplyThatDoesNotAnswerTheRequestFailsTheService()
        {
            var gciDevice = new GciDevice();
            gciDevice.LogTexts[1] = "Fault";
            gciDevice.Files["a"] = Content;
            var manager = GciSystem.Get<IGciManager>();
            IGciConnection connection = manager.GetGciConnection(GciSystem.CreateDevice(gciDevice));

            // Another transaction id, no reply flag, a device error state.
            gciDevice.ChangeReply = reply => reply[3]++;
            Assert.Null(manager.GetLogText(connection, 1, 0));
            gciDevice.ChangeReply = reply => reply[2] = 0;
            Assert.Null(manager.GetLogText(connection, 1, 0));
            gciDevice.ChangeReply = reply => { };
            // With replies left unchanged again, FileExists answers from the device: false for a
            // name it lacks and true for a stored one.
            Assert.False(manager.FileExists(connection, "missing"));
            Assert.True(manager.FileExists(connection, "a"));
        }

        [Fact]
        public void ReadStopsWhenTheDeviceKeepsSendingShortBlocksAndTheFileIsClosed()
        {
            // Each reply carries 8 bytes fewer than asked, so 8 instead of 16.
            var gciDevice = new GciDevice { SegmentSize = 16, ShortenReadsBy = 8 };
            gciDevice.Files["a"] = Content;
            var manager = GciSystem.Get<IGciManager>();

            ReadFile(manager, manager.GetGciConnection(GciSystem.CreateDevice(gciDevice)), "a", out bool success);

            Assert.False(success);
            // Three blocks are due for 40 bytes; the fourth short block ends the read.
            Assert.Equal(4, gciDevice.Services.Count(s => s == 144));
            // Even a failed read ends with the close service.
            Assert.Equal(143, gciDevice.Services.Last());
        }

        [Fact]
        public void WriteStopsWhenTheReaderHoldsFewerBytesThanTheGivenSize()
        {
            var gciDevice = new GciDevice { SegmentSize = 16 };
            var manager = GciSystem.Get<IGciManager>();
            IGciConnection connection = manager.GetGciConnection(GciSystem.CreateDevice(gciDevice));

            // The write runs on a task with a time limit, so a write that keeps waiting for the
            // missing 10 bytes fails the test instead of hanging it.
            var write = Task.Run(() => manager.WriteFile(connection, "a", new BinaryReader(new MemoryStream(Content)), 50));

            Assert.True(write.Wait(10000));
            // The reader holds 40 bytes but 50 were given as the size, so the write reports
            // failure and still closes the file.
            Assert.False(write.Result);
            Assert.Equal(143, gciDevice.Services.Last());
        }

        [Fact]
        public void DeviceGoingIdleDropsItsGciConnection()
        {
            var gciDevice = new GciDevice();
            gciDevice.LogTexts[1] = "Fault";
            IDevice device = GciSystem.CreateDevice(gciDevice);
            var manager = GciSystem.Get<IGciManager>();
            IGciConnection connection = manager.GetGciConnection(device);
            manager.GetLogText(connection, 1, 0);
            var state = ConnectionState.Online;
            // The mock reads state on each call, so changing the local variable changes what the
            // manager sees at the next event.
            GciSystem.ConnectionManager.Setup(m => m.GetConnectionState(device)).Returns(() => state);

            GciSystem.ConnectionManager.Raise(m => m.ConnectionStateChanged += null, new DeviceEventArgs(device));
            // While the device stays online, the event keeps the cached connection.
            Assert.Same(connection, manager.GetGciConnection(device));
            Assert.False(gciDevice.ItemRemoved);

            state = ConnectionState.Idle;
            GciSystem.ConnectionManager.Raise(m => m.ConnectionStateChanged += null, new DeviceEventArgs(device));
            Assert.True(gciDevice.ItemRemoved);
            // Going idle removes the device's item, and the next request builds a new connection.
            Assert.NotSame(connection, manager.GetGciConnection(device));
        }
    }
}
