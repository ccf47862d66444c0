using System;
using System.IO;
using System.Linq;
using DorsaVo;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Adapters.Communication.Simulation.WriteHandlers;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Implementations.Communication;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// The communication as Initializer starts it: CommunicationModule added to the SystemManager,
    /// with the simulation adapter (236) registered into its pool. The simulated device "1" answers
    /// the GCI item like a drive (its GciWriteHandler serves files of this machine's disk).
    /// </summary>
    public class CommunicationModuleTests
    {
        private static readonly CommunicationAdapterSimulation Simulation = new CommunicationAdapterSimulation();

        static CommunicationModuleTests()
        {
            Simulation.CreateDevice("1", new LXDDevice(null)).Register(new GciWriteHandler());
            SystemManager.Initialize().Add(new CommunicationModule(pool => pool.Register(Simulation)));
            SystemManager.Startup();
        }

        private static IConnection Connect(ICommunication communication)
        {
            IChannel channel = SystemManager.GetService<ICommunicationAdapterPool>().GetAvailableChannels().Single();
            Assert.True(communication.Open(channel).ResultObject);
            IConnection connection = communication.CreateConnection(channel, "1").ResultObject;
            Assert.True(communication.Open(connection).ResultObject);
            return connection;
        }

        [Fact]
        public void CommunicationReachesTheDeviceThroughTheAdapterTheModuleRegistered()
        {
            var communication = SystemManager.GetService<ICommunication>();
            IConnection connection = Connect(communication);

            // The GCI segment size query, written to the device's GCI item and read back as its reply.
            var definition = communication.CreateItemDefinitionByCode(connection, 15990, 0, ItemDataType.Raw, 0).ResultObject;
            IItem item = communication.AddItem(connection.Channel, definition).ResultObject;
            var request = new byte[28];
            request[0] = 1;
            request[1] = 209;
            Assert.False(communication.Write(connection.Channel, item, request).HasError);
            var reply = (byte[])communication.Read(connection.Channel, item).ResultObject;

            Assert.Same(Simulation, SystemManager.GetService<ICommunicationAdapterPool>().GetCommunicationAdapter(connection.Channel));
            Assert.Equal(6144u, BitConverter.ToUInt32(reply, 20));
        }

        [Fact]
        public void DeviceFileIsReadOverGciWhenTheAdapterHasNoFileServices()
        {
            var files = SystemManager.GetService<IDeviceFileServices>();
            IConnection connection = Connect(SystemManager.GetService<ICommunication>());
            string path = Path.GetTempFileName();
            // Larger than one segment of the simulated device (6144 bytes), so it comes in two.
            byte[] content = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(path, content);
            try
            {
                IResult<byte[]> read = files.ReadFile(connection, path, null);
                IResult<byte[]> missing = files.ReadFile(connection, path + ".missing", null);

                Assert.False(read.HasError);
                Assert.Equal(content, read.ResultObject);
                // The device refuses the size of a file it has not: the reply's state fails the read.
                Assert.True(missing.HasError);
                Assert.Null(missing.ResultObject);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
