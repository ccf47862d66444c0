/*
 * Drives the safety online extension through the component host: a safety controller object sits
 * below a main controller whose communication settings point at a test gateway, and each login
 * path (the wrapper, the online device made from target settings, and the safety online
 * application) is run until it fails with DeviceNotConnectedException because the gateway resolves
 * no name. AddSafetyControllerBelowAMainController builds the project and the two device objects
 * the login tests share, and OnlineDeviceTypes builds mocked target settings that name the online
 * device types to create for a device identification. The tests share the static
 * TestGatewayClient.NamesAsked list and TestProjectManager.PrimaryHandle, and each login test
 * clears the list once its checks have passed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ExtensionSafetyOnline;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using Xunit;

namespace OnlineManager.Tests
{
   public class SafetyOnlineTests
   {
      /// <summary>
      /// Type guids under which the host creates the safety wrapper, the safety online device and
      /// the safety online application; the first two are also written as strings into mocked
      /// target settings, and the last goes straight to CreateInstance.
      /// </summary>
      private static readonly Guid SafetyWrapperTypeGuid = new Guid("{2837DF5E-D578-4DF0-B5B5-4E4E4FEEFA44}");
      private static readonly Guid SafetyOnlineDeviceTypeGuid = new Guid("{01D904A4-7ED9-4e24-9FAA-63CB6578F0C8}");
      private static readonly Guid SafetyOnlineApplicationTypeGuid = new Guid("{428AAA22-1553-4cd4-BA07-28E8DD2652EE}");

      /// <summary>
      /// Assembly.Load throws when an assembly is not found, and an exception in a static
      /// constructor surfaces as a TypeInitializationException for every test of the class, so a
      /// missing plug-in fails them all before any of them runs.
      /// </summary>
      static SafetyOnlineTests()
      {
         // The host loads the plug-in assemblies of its installation.
         Assembly.Load("PELTELOR.ElreVia.OnlineManager");
         Assembly.Load("PELTELOR.ElreVia.DeviceCommunicationEditor");
         Assembly.Load("PELTELOR.ElreVia.ExtensionSafetyOnline");
         Assembly.Load("PELTELOR.ElreVia.SafetyOnline");
         Assembly.Load("PELTELOR.ElreVia.Safety.NWLImplementation");
         Assembly.Load("ELREVIA.ComponentModelWin");
      }

      [Fact]
      public void TheHostCreatesTheSafetyWrapperWhoseLoginGoesThroughItsMainControllerAndIsRefusedWithoutADevice()
      {
         var wrapper = (IOnlineDeviceWrapper)ComponentManager.Singleton.CreateInstance(SafetyWrapperTypeGuid);
         // A random guid belongs to no object in any project, so Initialize refuses it with
         // ArgumentException; the same wrapper is initialised again below with a real guid.
         Assert.Throws<ArgumentException>(() => wrapper.Initialize(Guid.NewGuid(), Mock.Of<IOnlineDevice>()));

         Guid plcGuid;
         // Returns the safety controller's guid and hands back the main controller's through
         // plcGuid, both in a freshly loaded project that is now the primary one.
         Guid safetyGuid = AddSafetyControllerBelowAMainController(out plcGuid);
         var onlineMgr = (IOnlineManager3)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
         // The online device passed in is the one the online manager keeps for the safety
         // controller's guid.
         wrapper.Initialize(safetyGuid, onlineMgr.GetOnlineDevice(safetyGuid));

         // The login of the safety controller asks the main controller for a login, which no device answers.
         Assert.Throws<DeviceNotConnectedException>(() => wrapper.Connect());
         // The name asked is the main controller's, not the safety controller's: the gateway is
         // reached only through the parent.
         Assert.Contains("PLC_Safe", TestGatewayClient.NamesAsked);
         Assert.False(onlineMgr.GetOnlineDevice(plcGuid).IsConnected);
         Assert.False(wrapper.IsConnected);
         // After the failed login the wrapper refuses to create a service; the message is compared
         // word for word, so any change to its text breaks this test.
         var refused = Assert.Throws<DeviceNotConnectedException>(() => wrapper.CreateService(28L, 2));
         Assert.Equal("The safety controller is not logged in.", refused.Message);
         // NamesAsked is static and shared with OnlineManagerTests, whose exact comparison with {
         // "PLC_Test" } would fail if "PLC_Safe" were left in it; the clear runs only when every
         // assertion above has passed.
         TestGatewayClient.NamesAsked.Clear();
      }

      /// <summary>A main controller "PLC_Safe" behind "Gateway-2", and the safety controller below it.</summary>
      private static Guid AddSafetyControllerBelowAMainController(out Guid plcGuid, IDeviceObject4 safetyController = null)
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         var onlineMgr = (IOnlineManager3)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
         // A project document with only a Profile attribute, loaded from memory under the name
         // "s"; each call loads a further project, and its handle becomes the primary one so
         // TestProjectManager.PrimaryProject reports it.
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "s", Path.GetTempPath());
         TestProjectManager.PrimaryHandle = nProject;
         // The gateway uses TestGatewayClient's driver, so its connection is a
         // TestGatewayConnection, through which no device answers.
         IGateway gateway = onlineMgr.AddGateway("Gateway-2", TestGatewayClient.DriverGuid, new GatewayParams());
         var settings = new Mock<ICommunicationSettings7>();
         settings.SetupGet(s => s.Gateway).Returns(gateway.GatewayGuid);
         settings.SetupGet(s => s.Address).Returns(Mock.Of<IDeviceAddress>(a => a.Length == 2 && a.ToString() == "0001.00A6"));
         settings.SetupGet(s => s.Name).Returns("PLC_Safe");
         // With tracking by name the tests expect a login to make the gateway resolve "PLC_Safe",
         // which TestGatewayConnection records in NamesAsked.
         settings.SetupGet(s => s.TrackingMode).Returns(DeviceTrackingMode.ByName);
         // Guid.Empty as parent puts the main controller at the top of the project.
         plcGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject4>(d => d.CommunicationSettings == settings.Object), "PLC", -1);
         // The safety controller is the main controller's child; without an argument it is a bare
         // IDeviceObject4 mock, as the wrapper test uses, while the other tests pass an
         // IDeviceObject5 that carries a device identification.
         return objectMgr.AddObject(nProject, plcGuid, Guid.NewGuid(), safetyController ?? Mock.Of<IDeviceObject4>(), "SafetyPLC", -1);
      }

      /// <summary>
      /// A string-typed setting whose default is the guid in "B" format: 32 hex digits with
      /// hyphens, inside braces.
      /// </summary>
      private static ITargetSetting Setting(Guid typeGuid) =>
         Mock.Of<ITargetSetting>(t => t.Type == SettingType.String && t.DefaultValue == (object)typeGuid.ToString("B"));

      /// <summary>Target settings whose online manager section names the given online device types.</summary>
      private static ITargetSettings OnlineDeviceTypes(Guid onlineDevice, Guid onlineDeviceExt)
      {
         // "OnlineDevice-typeguid" gets the first guid (the wrapper's type in these tests) and
         // "OnlineDeviceExt-typeguid" the second (the safety online device's type); only these two
         // keys of the "onlinemanager" section are set up.
         ITargetSetting device = Setting(onlineDevice), deviceExt = Setting(onlineDeviceExt);
         var section = Mock.Of<ITargetSection>(c => c.Settings == Mock.Of<ITargetSettingCollection>(l =>
            l["OnlineDevice-typeguid"] == device && l["OnlineDeviceExt-typeguid"] == deviceExt));
         return Mock.Of<ITargetSettings>(t => t.Sections == Mock.Of<ITargetSectionCollection>(c => c["onlinemanager"] == section));
      }

      [Fact]
      public void TheSafetyControllersDescriptionGivesTheSafetyOnlineDeviceWhoseLoginReportsThatNoDeviceAnswers()
      {
         // The safety controller's description names 056's wrapper and, over it, 641's safety online device.
         var id = Mock.Of<IDeviceIdentification>(d => d.Type == 4096 && d.Id == "SafetySK1" && d.Version == "1.0.0.0");
         var targetSettings = ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>();
         ((TargetSettingsList)targetSettings.Settings).Add(id, OnlineDeviceTypes(SafetyWrapperTypeGuid, SafetyOnlineDeviceTypeGuid));
         Guid plcGuid;
         // The controller's DeviceIdentificationNoSimulation is the identification the settings
         // were just added under.
         Guid safetyGuid = AddSafetyControllerBelowAMainController(out plcGuid, Mock.Of<IDeviceObject5>(d => d.DeviceIdentificationNoSimulation == id));

         // The online manager makes the device as the description says; its login goes down to the main controller,
         // which no device answers.
         var device = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetOnlineDevice(safetyGuid);
         Assert.IsType<SafetyOnlineDevice>(device);
         // SharedConnect takes the test itself as the owner of the login.
         Assert.Throws<DeviceNotConnectedException>(() => ((SafetyOnlineDevice)device).SharedConnect(this));
         Assert.Contains("PLC_Safe", TestGatewayClient.NamesAsked);
         Assert.False(device.IsConnected);
         TestGatewayClient.NamesAsked.Clear();
      }

      [Fact]
      public void TheSafetyApplicationsLoginGoesThroughItsSafetyOnlineDeviceAndReportsThatNoDeviceAnswers()
      {
         // An Id of its own keeps this entry apart from the "SafetySK1" one the device test adds
         // to the same host-wide settings list.
         var id = Mock.Of<IDeviceIdentification>(d => d.Type == 4096 && d.Id == "SafetySK1App" && d.Version == "1.0.0.0");
         var targetSettings = ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>();
         ((TargetSettingsList)targetSettings.Settings).Add(id, OnlineDeviceTypes(SafetyWrapperTypeGuid, SafetyOnlineDeviceTypeGuid));
         Guid plcGuid;
         Guid safetyGuid = AddSafetyControllerBelowAMainController(out plcGuid, Mock.Of<IDeviceObject5>(d => d.DeviceIdentificationNoSimulation == id));
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         Guid appGuid = Guid.NewGuid();
         var appObject = new Mock<IObject>();
         // As<IOnlineApplicationObject> makes the one mock both an IObject for the object manager
         // and an application object; its ApplicationGuid equals the guid it is added under, and
         // its DeviceGuid points at the safety controller.
         appObject.As<IOnlineApplicationObject>().SetupGet(a => a.ApplicationGuid).Returns(appGuid);
         appObject.As<IOnlineApplicationObject>().SetupGet(a => a.DeviceGuid).Returns(safetyGuid);
         objectMgr.AddObject(TestProjectManager.PrimaryHandle, safetyGuid, appGuid, appObject.Object, "SafetyApp", -1);

         // The host creates the safety online application (641) for the application; its login connects its device first.
         var app = (IOnlineApplication)ComponentManager.Singleton.CreateInstance(SafetyOnlineApplicationTypeGuid);
         ((ICustomOnlineApplication)app).Initialize((IOnlineApplicationObject)appObject.Object);
         // Login(false) fails in the same way as the device's login, and the application stays
         // logged out.
         Assert.Throws<DeviceNotConnectedException>(() => app.Login(false));
         Assert.Contains("PLC_Safe", TestGatewayClient.NamesAsked);
         Assert.False(app.IsLoggedIn);
         TestGatewayClient.NamesAsked.Clear();
      }

      [Fact]
      public void TheOwnersOfALoginAreCountedOnceEachAndAllTheirEntriesGoOnRemove()
      {
         var owners = new DeviceOwnerList();
         object first = new object(), second = new object();
         owners.Add(first);
         owners.Add(second);
         // Adding the same owner a second time is not counted again: three adds of two owners give
         // a count of 2.
         owners.Add(first);
         Assert.Equal(2, owners.Count);

         // One Remove takes out every entry of first, including the repeated one, so the count
         // drops from 2 to 1.
         owners.Remove(first);
         Assert.Equal(1, owners.Count);
         owners.Remove(second);
         Assert.Equal(0, owners.Count);
      }
   }
}
