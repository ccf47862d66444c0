/*
 * Creates editor components through ComponentManager, as the host does, and drives the address
 * handler against a gateway mock that tracks its connection state. Gateway answers scans and UDP
 * block driver resolves on a background thread with the given devices, then marks the request
 * complete and calls back. The tests check that lookups find the answering device's address, match
 * names without regard to case, send the IP address and port in the expected byte layout and
 * disconnect afterwards. A gateway that never connects must be reported with
 * GWNotConnectedException.
 */
using System;
using System.Net;
using System.Reflection;
using System.Threading;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceCommunication.Tests
{
   public class DeviceCommunicationTests
   {
      /// <summary>
      /// Runs once before the first test, loading the plug-in assembly before ComponentManager is
      /// asked for its types.
      /// </summary>
      static DeviceCommunicationTests()
      {
         // The host loads the plug-in assemblies of its installation.
         Assembly.Load("PELTELOR.ElreVia.DeviceCommunicationEditor");
      }

      /// <summary>A pending gateway request: the gateway answers on its own thread, as the gateway client does.</summary>
      private sealed class PendingRequest : IAsyncResult
      {
         /// <summary>
         /// The wait handle is created unsignaled and never set here; IsCompleted is set on the
         /// gateway's thread just before completion.
         /// </summary>
         public PendingRequest(object state) { AsyncState = state; }
         public object AsyncState { get; }
         public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(false);
         public bool CompletedSynchronously => false;
         public bool IsCompleted { get; set; }
      }

      /// <summary>
      /// A gateway that is reached and answers each request with the devices given (none: no device answers), then
      /// completes it.
      /// </summary>
      private static Mock<IGateway2> Gateway(params ITargetDescription[] answers)
      {
         var gateway = new Mock<IGateway2>();
         // Shared by the three setups, starting unconnected; Connect and Disconnect flip it, so
         // the tests can check that the handler disconnects.
         bool bConnected = false;
         gateway.SetupGet(g => g.IsConnected).Returns(() => bConnected);
         gateway.Setup(g => g.Connect()).Callback(() => bConnected = true);
         gateway.Setup(g => g.Disconnect()).Callback(() => bConnected = false);
         // The request completes right after its answers, with no further delay.
         IAsyncResult Answer(EnumDevicesCallback deviceCallback, AsyncCallback completion, object state)
         {
            var request = new PendingRequest(state);
            new Thread(() =>
            {
               Thread.Sleep(50);
               foreach (ITargetDescription answer in answers)
                  deviceCallback(answer, request);
               request.IsCompleted = true;
               completion(request);
            }).Start();
            return request;
         }
         gateway.Setup(g => g.BeginEnumDevices(It.IsAny<EnumDevicesCallback>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
            .Returns((EnumDevicesCallback d, AsyncCallback c, object s) => Answer(d, c, s));
         gateway.Setup(g => g.BeginResolveBlockDriverAddress(It.IsAny<BlockDriverType>(), It.IsAny<byte>(), It.IsAny<byte>(), It.IsAny<byte[]>(), It.IsAny<EnumDevicesCallback>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
            .Returns((BlockDriverType t, byte f, byte l, byte[] a, EnumDevicesCallback d, AsyncCallback c, object s) => Answer(d, c, s));
         return gateway;
      }

      private static IDeviceAddressHandler2 CreateAddressHandler()
      {
         // The online manager takes the handler from the component manager by its interface.
         return (IDeviceAddressHandler2)ComponentManager.Singleton.CreateInstanceOf(typeof(IDeviceAddressHandler2));
      }

      [Fact]
      public void TheHostCreatesTheCommunicationEditorFactoryWhichTakesOnlyDevicesThatAllowDirectCommunication()
      {
         var factory = (IDeviceCommunicationEditorFactory2)ComponentManager.Singleton.CreateInstance(new Guid("{9b787fc7-e6d5-4af3-9317-ee531a45193e}"));
         // The factory's match is 0 when the device allows direct communication and -1 when it
         // does not.
         Assert.Equal(0, factory.GetMatch(Mock.Of<IDeviceObject>(d => d.AllowsDirectCommunication)));
         Assert.Equal(-1, factory.GetMatch(Mock.Of<IDeviceObject>(d => !d.AllowsDirectCommunication)));
         Assert.IsType<DeviceAddressHandler>(CreateAddressHandler());
      }

      [Fact]
      public void ANameScanThatNoDeviceAnswersFindsNoAddressAndDisconnectsTheGateway()
      {
         var gateway = Gateway();
         Assert.Null(CreateAddressHandler().GetDeviceAddressForName("PLC_1", gateway.Object));
         gateway.Verify(g => g.Connect(), Times.Once());
         // One scan is both started and ended, and the gateway is left unconnected.
         gateway.Verify(g => g.EndEnumDevices(It.IsAny<IAsyncResult>()), Times.Once());
         Assert.False(gateway.Object.IsConnected);
      }

      [Fact]
      public void AGatewayThatCannotBeReachedIsReportedAsNotExisting()
      {
         // This gateway has no setups, so IsConnected stays false after Connect.
         var gateway = new Mock<IGateway2>();   // Connect returns, but the gateway stays unconnected
         var ex = Assert.Throws<GWNotConnectedException>(() => CreateAddressHandler().GetDeviceAddressForName("PLC_1", gateway.Object));
         Assert.Equal("ErrorGwNotExisting", ex.Message);
         // An IP lookup is refused the same way.
         Assert.Throws<GWNotConnectedException>(() => CreateAddressHandler().GetDeviceAddressForIPAddress(IPAddress.Loopback, 1740, gateway.Object));
      }

      [Fact]
      public void AnIpLookupSendsPortAndAddressAsFortyEightBitsAndTakesTheAddressOfTheDeviceThatAnswers()
      {
         var address = Mock.Of<IDeviceAddress>();
         var device = Mock.Of<ITargetDescription3>(d => d.Address == address && d.Name == "PLC_1");
         var gateway = Gateway(device);
         Assert.Same(address, CreateAddressHandler().GetDeviceAddressForIPAddress(IPAddress.Parse("192.168.0.10"), 1740, gateway.Object));
         // The UDP block driver, resolved on the device: port 1740 (0x06CC) in network order, then the four address bytes.
         gateway.Verify(g => g.BeginResolveBlockDriverAddress(BlockDriverType.UDP, 0, 48, new byte[] { 0x06, 0xCC, 192, 168, 0, 10 },
            It.IsAny<EnumDevicesCallback>(), It.IsAny<AsyncCallback>(), gateway.Object));
         Assert.False(gateway.Object.IsConnected);

         // A device that answers a name scan under another name is not taken.
         Assert.Null(CreateAddressHandler().GetDeviceAddressForName("PLC_2", Gateway(device).Object));
         // "plc_1" finds the device named "PLC_1", so the name comparison ignores case. Each
         // lookup gets a fresh gateway.
         Assert.Same(address, CreateAddressHandler().GetDeviceAddressForName("plc_1", Gateway(device).Object));
      }
   }
}
