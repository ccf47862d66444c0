using System;
using System.IO;
using System.Reflection;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ExtensionSafetyOnline;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using Xunit;

namespace OnlineManager.Tests
{
   public class SafetyOnlineTests
   {
      private static readonly Guid SafetyWrapperTypeGuid = new Guid("{2837DF5E-D578-4DF0-B5B5-4E4E4FEEFA44}");
      private static readonly Guid SafetyOnlineDeviceTypeGuid = new Guid("{01D904A4-7ED9-4e24-9FAA-63CB6578F0C8}");

      static SafetyOnlineTests()
      {
         // The host loads the plug-in assemblies of its installation.
         Assembly.Load("PELTELOR.ElreVia.OnlineManager");
         Assembly.Load("PELTELOR.ElreVia.DeviceCommunicationEditor");
         Assembly.Load("PELTELOR.ElreVia.ExtensionSafetyOnline");
         Assembly.Load("PELTELOR.ElreVia.SafetyOnline");
         Assembly.Load("PELTELOR.ElreVia.Safety.NWLImplementation");
      }

      [Fact]
      public void TheHostCreatesTheSafetyWrapperWhoseLoginGoesThroughItsMainControllerAndIsRefusedWithoutADevice()
      {
         var wrapper = (IOnlineDeviceWrapper)ComponentManager.Singleton.CreateInstance(SafetyWrapperTypeGuid);
         Assert.Throws<ArgumentException>(() => wrapper.Initialize(Guid.NewGuid(), Mock.Of<IOnlineDevice>()));

         Guid plcGuid;
         Guid safetyGuid = AddSafetyControllerBelowAMainController(out plcGuid);
         var onlineMgr = (IOnlineManager3)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
         wrapper.Initialize(safetyGuid, onlineMgr.GetOnlineDevice(safetyGuid));

         // The login of the safety controller asks the main controller for a login, which no device answers.
         Assert.Throws<DeviceNotConnectedException>(() => wrapper.Connect());
         Assert.Contains("PLC_Safe", TestGatewayClient.NamesAsked);
         Assert.False(onlineMgr.GetOnlineDevice(plcGuid).IsConnected);
         Assert.False(wrapper.IsConnected);
         var refused = Assert.Throws<DeviceNotConnectedException>(() => wrapper.CreateService(28L, 2));
         Assert.Equal("The safety controller is not logged in.", refused.Message);
         TestGatewayClient.NamesAsked.Clear();
      }

      /// <summary>A main controller "PLC_Safe" behind "Gateway-2", and the safety controller below it.</summary>
      private static Guid AddSafetyControllerBelowAMainController(out Guid plcGuid)
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         var onlineMgr = (IOnlineManager3)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "s", Path.GetTempPath());
         TestProjectManager.PrimaryHandle = nProject;
         IGateway gateway = onlineMgr.AddGateway("Gateway-2", TestGatewayClient.DriverGuid, new GatewayParams());
         var settings = new Mock<ICommunicationSettings7>();
         settings.SetupGet(s => s.Gateway).Returns(gateway.GatewayGuid);
         settings.SetupGet(s => s.Address).Returns(Mock.Of<IDeviceAddress>(a => a.Length == 2 && a.ToString() == "0001.00A6"));
         settings.SetupGet(s => s.Name).Returns("PLC_Safe");
         settings.SetupGet(s => s.TrackingMode).Returns(DeviceTrackingMode.ByName);
         plcGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject4>(d => d.CommunicationSettings == settings.Object), "PLC", -1);
         return objectMgr.AddObject(nProject, plcGuid, Guid.NewGuid(), Mock.Of<IDeviceObject4>(), "SafetyPLC", -1);
      }

      [Fact]
      public void TheSafetyOnlineDeviceLogsInThroughTheWrapperAndReportsThatNoDeviceAnswers()
      {
         // The safety controller's online device (641) over the wrapper (056) of the online manager's device.
         Guid plcGuid;
         Guid safetyGuid = AddSafetyControllerBelowAMainController(out plcGuid);
         var onlineMgr = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
         var wrapper = (IOnlineDeviceWrapper)ComponentManager.Singleton.CreateInstance(SafetyWrapperTypeGuid);
         wrapper.Initialize(safetyGuid, onlineMgr.GetOnlineDevice(safetyGuid));
         var device = (IOnlineDeviceWrapper)ComponentManager.Singleton.CreateInstance(SafetyOnlineDeviceTypeGuid);
         device.Initialize(safetyGuid, (IOnlineDevice)wrapper);

         // The login (as the application's login starts it) goes down to the main controller, which no device answers.
         Assert.Throws<DeviceNotConnectedException>(() => ((SafetyOnlineDevice)device).SharedConnect(this));
         Assert.Contains("PLC_Safe", TestGatewayClient.NamesAsked);
         Assert.False(((IOnlineDevice)device).IsConnected);
         TestGatewayClient.NamesAsked.Clear();
      }

      [Fact]
      public void TheOwnersOfALoginAreCountedOnceEachAndAllTheirEntriesGoOnRemove()
      {
         var owners = new DeviceOwnerList();
         object first = new object(), second = new object();
         owners.Add(first);
         owners.Add(second);
         owners.Add(first);
         Assert.Equal(2, owners.Count);

         owners.Remove(first);
         Assert.Equal(1, owners.Count);
         owners.Remove(second);
         Assert.Equal(0, owners.Count);
      }
   }
}
