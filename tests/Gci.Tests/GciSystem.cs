/*
 * Builds one shared engineering system for the GCI tests. The static constructor starts the real
 * project, data transfer, GCI, parameter menu and service data upload modules, then registers Moq
 * doubles for the remaining managers. The communication double sends each call on to a GciDevice.
 * CreateDevice maps a mocked connection to a device, item definitions and items created on that
 * connection inherit the mapping, and a write followed by a read on an item becomes that device's
 * Receive and then TakeReply. All fields are static, so every test that uses this class shares the
 * mocks, the mapping and the system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.DataTransferManager;
using Lanrovel.Implementations.GciManager;
using Lanrovel.Implementations.ParameterMenu;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Implementations.ServiceDataUpload;
using Lanrovel.Model.Device;
using Moq;

// The tests share the one static SystemManager, so they run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Gci.Tests
{
    /// <summary>
    /// The engineering system as Initializer.StartEngineeringSystem starts these parts: GciModule,
    /// ParameterMenuModule and ServiceDataUploadModule added to the SystemManager beside the project
    /// and data transfer managers. The connection, parameter, description and strategy managers are
    /// other parts: Moq doubles stand in for them. The communication service is a double with a
    /// device behind it (<see cref="GciDevice"/>).
    /// </summary>
    internal static class GciSystem
    {
        /// <summary>
        /// Static doubles registered once in the constructor; tests add per-device setups to them
        /// later, such as GetConnection here or GetLxd in the upload tests.
        /// </summary>
        public static readonly Mock<IConnectionManager> ConnectionManager = new Mock<IConnectionManager>();
        public static readonly Mock<ICommunication> Communication = new Mock<ICommunication>();
        public static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();
        public static readonly Mock<ILxdDescriptionManager> LxdDescriptionManager = new Mock<ILxdDescriptionManager>();
        public static readonly Mock<IDeviceStrategyManager> DeviceStrategyManager = new Mock<IDeviceStrategyManager>();

        /// <summary>
        /// Maps each connection, item definition and item object to the GciDevice behind it;
        /// nothing here removes entries, so it grows with every device and item the tests create.
        /// </summary>
        private static readonly Dictionary<object, GciDevice> devicesByItem = new Dictionary<object, GciDevice>();

        static GciSystem()
        {
            // The Add calls chain on what Initialize returns; Startup runs after all five modules
            // are added, and the doubles are registered only after that.
            SystemManager.Initialize()
                .Add(new ProjectManagerModule())
                .Add(new DataTransferModule())
                .Add(new GciModule())
                .Add(new ParameterMenuModule())
                .Add(new ServiceDataUploadModule());
            SystemManager.Startup();
            SystemManager.RegisterInstance(ConnectionManager.Object);
            SystemManager.RegisterInstance(Communication.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance(LxdDescriptionManager.Object);
            SystemManager.RegisterInstance(DeviceStrategyManager.Object);

            // Each item definition and item belongs to the device of the connection it was made for.
            Communication.Setup(c => c.CreateItemDefinitionByCode(It.IsAny<IConnection>(), It.IsAny<int>(), It.IsAny<int>(), It.IsAny<ItemDataType>(), It.IsAny<int>()))
                .Returns((IConnection connection, int code, int subCode, ItemDataType type, int length) =>
                {
                    // Keyed to the connection's device because Read on a definition finds the
                    // device by the definition alone; a connection that CreateDevice did not make
                    // throws KeyNotFoundException here.
                    var definition = new Mock<IItemDefinition>().Object;
                    devicesByItem[definition] = devicesByItem[connection];
                    return new Result<IConnection, IItemDefinition>(connection, definition);
                });
            Communication.Setup(c => c.AddItem(It.IsAny<IChannel>(), It.IsAny<IItemDefinition>()))
                .Returns((IChannel channel, IItemDefinition definition) =>
                {
                    // The item inherits the definition's device, so the writes and reads on it
                    // reach the same GciDevice.
                    var item = new Mock<IItem>().Object;
                    devicesByItem[item] = devicesByItem[definition];
                    return new Result<IItemDefinition, IItem>(definition, item);
                });
            // Reading a definition, rather than an item, returns the device's DeviceType string.
            Communication.Setup(c => c.Read(It.IsAny<IChannel>(), It.IsAny<IItemDefinition>()))
                .Returns((IChannel channel, IItemDefinition definition) => new Result<IItemDefinition, object>(definition, devicesByItem[definition].DeviceType));
            // The written value must be a byte array, or the cast throws; Receive records it,
            // prepares the reply, and its true becomes the result.
            Communication.Setup(c => c.Write(It.IsAny<IChannel>(), It.IsAny<IItem>(), It.IsAny<object>()))
                .Returns((IChannel channel, IItem item, object value) => new Result<IItem, bool>(item, devicesByItem[item].Receive((byte[])value)));
            // Returns the reply prepared by the last write to that device; a read before any write
            // gives null.
            Communication.Setup(c => c.Read(It.IsAny<IChannel>(), It.IsAny<IItem>()))
                .Returns((IChannel channel, IItem item) => new Result<IItem, object>(item, devicesByItem[item].TakeReply()));
            Communication.Setup(c => c.RemoveItem(It.IsAny<IChannel>(), It.IsAny<IItem>()))
                .Returns((IChannel channel, IItem item) =>
                {
                    // Lets a test check that the GCI side removed its item after use.
                    devicesByItem[item].ItemRemoved = true;
                    return new Result<IItem, bool>(item, true);
                });
        }

        /// <summary>
        /// Any static member access first runs the static constructor, so the system is started
        /// before the first lookup.
        /// </summary>
        public static TService Get<TService>()
        {
            return SystemManager.GetService<TService>();
        }

        /// <summary>A device of the project, connected over its own channel to the device behind it.</summary>
        public static IDevice CreateDevice(GciDevice gciDevice)
        {
            var lxdDevice = new LXDDevice(null);
            lxdDevice.CreateChild<LXDIdentity>();
            IDevice device = Get<IObjectFactory>().CreateDevice(lxdDevice);
            // Each device gets its own channel and connection doubles; the channel reports the
            // name Ethernet.
            var channel = new Mock<IChannel>();
            channel.Setup(c => c.Name).Returns("Ethernet");
            var connection = new Mock<IConnection>();
            connection.Setup(c => c.Channel).Returns(channel.Object);
            // Items later created on this connection are routed to the given GciDevice through
            // this entry.
            devicesByItem[connection.Object] = gciDevice;
            // The connection manager returns this connection only for this device object.
            ConnectionManager.Setup(m => m.GetConnection(device)).Returns(connection.Object);
            return device;
        }
    }

    /// <summary>
    /// The device side of the GCI item: it answers each request written to the item with the reply
    /// read next, from its files, segment size and log texts. A stand-in for a drive: there is none here.
    /// </summary>
    internal class GciDevice
    {
        /// <summary>
        /// Sent in reply to every 142 request; the device keeps only one open file name, so the
        /// handle never varies.
        /// </summary>
        public const uint FileHandle = 7;

        /// <summary>
        /// Files the device can serve, by name; a 154 request for a name not present gets an error
        /// byte instead of a length.
        /// </summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        /// <summary>
        /// Texts keyed by the number a 159 request carries at bytes 20 to 23.
        /// </summary>
        public readonly Dictionary<uint, string> LogTexts = new Dictionary<uint, string>();
        /// <summary>
        /// Every request in the order received; Services projects byte 1 of each.
        /// </summary>
        public readonly List<byte[]> Requests = new List<byte[]>();
        /// <summary>
        /// Sent as parameter 3, bytes 20 to 23, of a 209 reply.
        /// </summary>
        public uint SegmentSize = 16;
        public string DeviceType = "E84AVSCE";
        /// <summary>
        /// Each 144 read returns this many bytes fewer than requested; for example, 2 turns a
        /// 16-byte request into 14 bytes.
        /// </summary>
        public int ShortenReadsBy;
        /// <summary>
        /// Called on each finished reply before it is stored, so a test can change its header or
        /// data in place.
        /// </summary>
        public Action<byte[]> ChangeReply = reply => { };
        public bool ItemRemoved;

        private string openFile;
        private byte[] reply;

        public IEnumerable<byte> Services => Requests.Select(r => r[1]);

        /// <summary>
        /// Records the request, then builds a 28-byte header that sets byte 0 to 1 and byte 2 to
        /// 0x80 and copies bytes 1 and 3. It fills parameters or data according to byte 1 and
        /// stores the result for TakeReply. Requests must be at least 28 bytes long; the ASCII text
        /// after byte 28, with trailing zero bytes removed, is the name.
        /// </summary>
        public bool Receive(byte[] request)
        {
            Requests.Add(request);
            byte[] data = new byte[0];
            var header = new byte[28];
            header[0] = 1;
            header[1] = request[1];
            header[2] = 0x80;
            header[3] = request[3];
            string name = Encoding.ASCII.GetString(request, 28, request.Length - 28).TrimEnd('\0');
            switch (request[1])
            {
                case 209:
                    // Parameter 3, at bytes 20 to 23, carries the segment size.
                    Put(header, 3, SegmentSize);
                    break;
                case 154:
                    if (Files.ContainsKey(name))
                    {
                        // Parameter 2, at bytes 16 to 19, carries the file length.
                        Put(header, 2, (uint)Files[name].Length);
                    }
                    else
                    {
                        // For an unknown name, byte 8 is set to 2 and no parameter is written.
                        header[8] = 2;
                    }
                    break;
                case 142:
                    // Later 144 requests read from this name, which is always the last one opened.
                    openFile = name;
                    Put(header, 3, FileHandle);
                    break;
                case 144:
                    // Offset and length come from bytes 16 and 20 of the request. For example,
                    // reading a 40-byte file in 16-byte steps gives bytes 0 to 15, then 16 to 31,
                    // then only 8 bytes at offset 32.
                    uint offset = BitConverter.ToUInt32(request, 16), length = BitConverter.ToUInt32(request, 20);
                    data = Files[openFile].Skip((int)offset).Take((int)length - ShortenReadsBy).ToArray();
                    break;
                case 159:
                    // The text is the log text, a slash and byte 24 in decimal; text X with byte
                    // 24 equal to 3 gives X/3.
                    data = Encoding.ASCII.GetBytes(LogTexts[BitConverter.ToUInt32(request, 20)] + "/" + request[24]);
                    break;
            }

            // Any other service gets the header alone, with empty data.
            reply = header.Concat(data).ToArray();
            // Bytes 4 and 5 hold 20 plus the data length, which is the reply length minus 8: 20
            // for a reply with parameters only, 30 for one with 10 data bytes.
            BitConverter.GetBytes((ushort)(20 + data.Length)).CopyTo(reply, 4);
            ChangeReply(reply);
            return true;
        }

        /// <summary>
        /// The same array is returned on every call until the next Receive replaces it.
        /// </summary>
        public byte[] TakeReply()
        {
            return reply;
        }

        /// <summary>
        /// Writes the four bytes of value, in machine byte order, into parameter slot n at offset 8
        /// + 4n: slot 2 lands at 16, slot 3 at 20.
        /// </summary>
        private static void Put(byte[] message, int parameter, uint value)
        {
            BitConverter.GetBytes(value).CopyTo(message, 8 + (4 * parameter));
        }
    }
}
