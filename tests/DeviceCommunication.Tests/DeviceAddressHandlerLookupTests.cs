/*
 * Checks DeviceAddressHandler against a mocked gateway that only offers IGateway2. Gateway answers
 * both a scan and an address resolve on a background thread, delaying before the answers and again
 * before completion. A name lookup must return the address of the device that answered. A second
 * lookup on the same handler must not return that address again. A ping must return the answering
 * description object itself.
 */
using System;
using System.Threading;
using Moq;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using Xunit;

namespace DeviceCommunication.Tests
{
   public class DeviceAddressHandlerLookupTests
   {
      /// <summary>
      /// A reached gateway without the newer interfaces: it answers a scan or an address resolve with the devices given on
      /// its own thread and completes the request a little later.
      /// </summary>
      private static IGateway2 Gateway(params ITargetDescription[] answers)
      {
         var gateway = new Mock<IGateway2>();
         // The gateway always reports itself connected; Connect has no setup.
         gateway.SetupGet(g => g.IsConnected).Returns(true);
         IAsyncResult Answer(EnumDevicesCallback deviceCallback, AsyncCallback completion, object state)
         {
            var request = Mock.Of<IAsyncResult>(r => r.AsyncState == state && r.CompletedSynchronously == false);
            // Begin returns before any answer arrives: 50 ms later the devices are reported, and
            // 200 ms after that the request completes. The handler must wait for the completion
            // callback.
            new Thread(() =>
            {
               Thread.Sleep(50);
               foreach (ITargetDescription answer in answers)
                  deviceCallback(answer, request);
               Thread.Sleep(200);
               completion(request);
            }).Start();
            return request;
         }
         // The scan and the resolve share Answer, and the resolve's byte arguments are ignored, so
         // both report the same devices.
         gateway.Setup(g => g.BeginEnumDevices(It.IsAny<EnumDevicesCallback>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
            .Returns((EnumDevicesCallback d, AsyncCallback c, object s) => Answer(d, c, s));
         gateway.Setup(g => g.BeginResolveAddress(It.IsAny<byte>(), It.IsAny<byte[]>(), It.IsAny<EnumDevicesCallback>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
            .Returns((byte n, byte[] a, EnumDevicesCallback d, AsyncCallback c, object s) => Answer(d, c, s));
         return gateway.Object;
      }

      private static ITargetDescription Device(string stName, string stAddress)
      {
         var address = new Mock<IDeviceAddress>();
         // The address's text is set up to the given string.
         address.Setup(a => a.ToString()).Returns(stAddress);
         return Mock.Of<ITargetDescription>(d => d.Name == stName && d.Address == address.Object);
      }

      [Fact]
      public void ASecondNameLookupThatNoDeviceAnswersFindsNoAddress()
      {
         var handler = new DeviceAddressHandler();
         ITargetDescription device = Device("PLC_1", "0001.1234");
         // Same handler twice: the second lookup, on a gateway with no devices, must give null
         // rather than the address found before.
         Assert.Same(device.Address, handler.GetDeviceAddressForName("PLC_1", Gateway(device)));
         Assert.Null(handler.GetDeviceAddressForName("PLC_2", Gateway()));
      }

      [Fact]
      public void APingThroughAnOlderGatewayReturnsTheDeviceThatAnswersAtTheAddress()
      {
         ITargetDescription device = Device("PLC_1", "0001.1234");
         // Assert.Same requires the description object that answered, not a copy.
         Assert.Same(device, new DeviceAddressHandler().PingDeviceAddress(device.Address, Gateway(device), 1));
      }
   }
}
