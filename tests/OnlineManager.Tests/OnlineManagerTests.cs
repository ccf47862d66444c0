using System;
using System.IO;
using System.Reflection;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace OnlineManager.Tests
{
   public class OnlineManagerTests
   {
      private static readonly Guid OnlineManagerTypeGuid = new Guid("{3E3236F8-9606-4f4d-83C9-7EF6C7FEB81E}");

      static OnlineManagerTests()
      {
         // The host loads the plug-in assemblies of its installation.
         Assembly.Load("PELTELOR.ElreVia.OnlineManager");
         Assembly.Load("PELTELOR.ElreVia.DeviceCommunicationEditor");
      }

      /// <summary>The online manager as the plug-ins get it: the system instance of IOnlineManager.</summary>
      private static IOnlineManager3 OnlineMgr => (IOnlineManager3)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();

      [Fact]
      public void TheHostCreatesTheOnlineManagerWhichRefusesALoginToADeviceThatNoGatewayFinds()
      {
         Assert.IsType<PELTELOR.ElreVia.OnlineManager.OnlineManager>(ComponentManager.Singleton.CreateInstance(OnlineManagerTypeGuid));

         // A project with one device object, tracked by its name "PLC_Test" behind the gateway "Gateway-1".
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         TestProjectManager.PrimaryHandle = nProject;
         IGateway gateway = OnlineMgr.AddGateway("Gateway-1", TestGatewayClient.DriverGuid, new GatewayParams());
         var address = new Mock<IDeviceAddress>();
         address.SetupGet(a => a.Length).Returns(2);
         address.Setup(a => a.ToString()).Returns("0001.00A5");
         var settings = new Mock<ICommunicationSettings7>();
         settings.SetupGet(s => s.Gateway).Returns(gateway.GatewayGuid);
         settings.SetupGet(s => s.Address).Returns(address.Object);
         settings.SetupGet(s => s.Name).Returns("PLC_Test");
         settings.SetupGet(s => s.TrackingMode).Returns(DeviceTrackingMode.ByName);
         var device = new Mock<IDeviceObject4>();
         device.SetupGet(d => d.CommunicationSettings).Returns(settings.Object);
         Guid deviceGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), device.Object, "PLC", -1);

         IOnlineDevice onlineDevice = OnlineMgr.GetOnlineDevice(deviceGuid);
         bool bLoginAnnounced = false;
         onlineDevice.BeforeDeviceLogin += (sender, e) => bLoginAnnounced = true;

         var refused = Assert.Throws<DeviceNotConnectedException>(() => onlineDevice.Connect());

         Assert.Equal("The device is not connected.", refused.Message);
         Assert.True(bLoginAnnounced);
         Assert.Equal(new[] { "PLC_Test" }, TestGatewayClient.NamesAsked.ToArray());   // the gateway was asked for the device by its name
         Assert.False(onlineDevice.IsConnected);
         Assert.False(TestGatewayClient.LastConnection.IsConnected);   // the gateway is let go again
      }

      [Fact]
      public void AServiceWrittenWithTagsIsReadBackTagByTagWithItsHeader()
      {
         // Command group 0x0011 of customer 0x0002, command 5, session 0x1234: a complex tag (bit 0x80 of
         // its id set) holding two data tags, then a data tag whose id takes two bytes.
         var service = new PELTELOR.ElreVia.OnlineManager.TaggedServiceWriter(1000, 0xCD55, TargetByteOrder.Intel, 0x20011, 5, 0x1234);
         IComplexNodeWriter complex = service.AddComplexTag(0x81);
         complex.AddDataTag(0x10, ContentAlignment.Align40).Write(7u);
         IDataNodeWriter text = complex.AddDataTag(0x11, ContentAlignment.Align40);
         text.Write("abc", Encoding.ASCII);
         IDataNodeWriter word = service.AddDataTag(0x1234, ContentAlignment.Align40);
         word.Write((ushort)0xBEEF);

         // a tag must end on a four-byte boundary: the writer refuses one that is not filled up
         var unaligned = Assert.Throws<AlignmentException>(() => service.WriteTo(new BinaryWriter(new MemoryStream())));
         Assert.Equal("The tag does not end on a 4 byte boundary", unaligned.Message);
         text.AlignWithFillByte(0);
         word.AlignWithFillByte(0);

         var stream = new MemoryStream();
         service.WriteTo(new BinaryWriter(stream));
         Assert.Equal(service.Size, (int)stream.Length);
         stream.Position = 0;

         // read as a device's reply is read: by the reader the host creates from its factory
         var factory = (IServiceReaderFactory)ComponentManager.Singleton.CreateInstance(new Guid("{9b6d311b-a19a-4882-b618-c5cb0cf9cb8d}"));
         using (IServiceReader reader = factory.Create(stream, TargetByteOrder.Intel))
         {
            Assert.Equal(0xCD55, reader.Header.HeaderTag);
            Assert.Equal(0x11L, reader.Header.CommandGroup);   // the customer (high word) has a header field of its own
            Assert.Equal(5, reader.Header.Command);
            Assert.Equal(0x1234, reader.Header.DeviceSessionId);

            IServiceTagEnumerator tags = reader.GetEnumerator();
            Assert.True(tags.MoveNext());
            Assert.Equal(0x81, tags.Current.TagId);
            Assert.False(tags.Current.IsDataTag);
            IServiceTagEnumerator inner = tags.Current.GetEnumerator();
            Assert.True(inner.MoveNext());
            Assert.Equal(0x10, inner.Current.TagId);
            Assert.Equal(7u, inner.Current.ReadUInt());
            Assert.True(inner.MoveNext());
            Assert.Equal(0x11, inner.Current.TagId);
            Assert.Equal("abc", inner.Current.ReadString(Encoding.ASCII));
            Assert.False(inner.MoveNext());

            Assert.True(tags.MoveNext());
            Assert.Equal(0x1234, tags.Current.TagId);
            Assert.True(tags.Current.IsDataTag);
            Assert.Equal(0xBEEF, tags.Current.ReadUShort());
            Assert.False(tags.MoveNext());
         }
      }

      /// <summary>A logout clears the login modes and reports the logout to the listeners.</summary>
      [Fact]
      public void ALogoutOfAnApplicationIsReportedAndClearsItsLoginModes()
      {
         var app = new PELTELOR.ElreVia.OnlineManager.OnlineApplication(Guid.NewGuid());
         Guid loggedOut = Guid.Empty;
         app.AfterApplicationLogout += (sender, e) => loggedOut = e.ObjectGuid;

         app.Logout();

         Assert.Equal(app.ApplicationGuid, loggedOut);
         Assert.False(app.IsLoggedIn);
         Assert.Equal((ApplicationLoginClientModes)0, app.LoginConfiguration.ClientModes);
      }
   }
}
