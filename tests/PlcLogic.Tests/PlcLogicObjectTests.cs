/*
 * Drives the PLC logic object factory against the host's object manager. Each test loads an empty
 * project, adds a device whose identification comes from a Moq object, and adds a PLC logic object
 * below that device. After the factory's ObjectCreated, the tests read back the child application
 * and its name, or the language model text. The static constructor has to run first so that the
 * object manager exists. The component manager singleton and TestEngine.Customization hold state
 * that every test in the run shares.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using Xunit;

namespace PlcLogic.Tests
{
   public class PlcLogicObjectTests
   {
      /// <summary>The device's target settings as its description sets them: values by path.</summary>
      private sealed class DeviceSettings : ITargetSettings
      {
         public readonly System.Collections.Generic.Dictionary<string, object> Values = new System.Collections.Generic.Dictionary<string, object>();
         public PELTELOR.ElreVia.Core.TargetSettings.ITargetSectionCollection Sections => null;
         public bool GetBoolValue(string stPath, bool bDefault) => Values.TryGetValue(stPath, out object o) ? (bool)o : bDefault;
         public int GetIntValue(string stPath, int nDefault) => Values.TryGetValue(stPath, out object o) ? (int)o : nDefault;
         public string GetStringValue(string stPath, string stDefault) => Values.TryGetValue(stPath, out object o) ? (string)o : stDefault;
         public string GetCDATAValue(string stPath) => string.Empty;
      }

      /// <summary>
      /// The object manager is set once by the static constructor and used by every test in this
      /// class.
      /// </summary>
      private static readonly IObjectManager ObjectMgr;

      static PlcLogicObjectTests()
      {
         // The assembly is loaded before CreateSystemInstances runs; the target settings manager
         // used in the first test is fetched from those system instances.
         System.Reflection.Assembly.Load("_3S.ElreVia.TargetSettings");   // the plug-in that keeps the known target settings
         ComponentManager.Singleton.CreateSystemInstances();
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      }

      /// <summary>A project holding one device of the given identification; returns its handle.</summary>
      private static int ProjectWithDevice(string stVersion, out Guid deviceGuid, out Mock<IDeviceObject> device)
      {
         // A minimal project XML is loaded from memory with the temp folder as its directory; the
         // returned handle names the project in every later call.
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         device = new Mock<IDeviceObject>();
         device.Setup(d => d.DeviceIdentification).Returns(Mock.Of<IDeviceIdentification>(i => i.Type == 4096 && i.Id == "0000 0001" && i.Version == stVersion));
         // Guid.Empty as parent places the device at the top of the project. The name "PLC_" plus
         // the version is the one the language model reports later, for example PLC_3.5.3.0.
         deviceGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), device.Object, "PLC_" + stVersion, -1);
         return nHandle;
      }

      [Fact]
      public void CreatingThePlcLogicAddsOneApplicationNamedByTheDevicesTargetSettings()
      {
         int nHandle = ProjectWithDevice("3.5.1.0", out Guid deviceGuid, out Mock<IDeviceObject> device);
         var ts = new DeviceSettings();
         // The settings allow one application and fix its name. If the second ObjectCreated added
         // another application, Single() would throw.
         ts.Values[@"runtime_features\max_number_of_apps"] = 1;
         ts.Values[@"runtime_features\fixed_app_name"] = "MainApp";
         ((TargetSettingsList)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>().Settings).Add(device.Object.DeviceIdentification, ts);

         var factory = (PlcLogicObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{8ceeba4e-ac7a-4fbd-9415-bfb2d98668ab}"));
         IObject plcLogic = factory.Create();
         Guid plcLogicGuid = ObjectMgr.AddObject(nHandle, deviceGuid, Guid.NewGuid(), plcLogic, factory.ObjectBaseName, -1);

         // Calling ObjectCreated twice checks that an existing application is kept and no second
         // one is added.
         factory.ObjectCreated(nHandle, plcLogicGuid);
         factory.ObjectCreated(nHandle, plcLogicGuid);   // an application is there already

         // Single() fails the test unless the PLC logic has exactly one child object.
         IMetaObjectStub app = ObjectMgr.GetMetaObjectStub(nHandle, ObjectMgr.GetMetaObjectStub(nHandle, plcLogicGuid).SubObjectGuids.Single());
         Assert.Equal("MainApp", app.Name);
         Assert.True(typeof(IApplicationObject).IsAssignableFrom(app.ObjectType));
      }

      [Fact]
      public void WithoutAFixedNameTheApplicationGetsTheDefaultNameUnlessTheInstallationTurnsItOff()
      {
         int nHandle = ProjectWithDevice("3.5.2.0", out Guid deviceGuid, out Mock<IDeviceObject> device);
         var factory = new PlcLogicObjectFactory();
         Guid first = ObjectMgr.AddObject(nHandle, deviceGuid, Guid.NewGuid(), factory.Create(), "PLCLogic", -1);
         factory.ObjectCreated(nHandle, first);
         Assert.Equal("Application", ObjectMgr.GetMetaObjectStub(nHandle, ObjectMgr.GetMetaObjectStub(nHandle, first).SubObjectGuids.Single()).Name);

         // The key has the form section/key, which TestEngine.HasValue and GetValue build by
         // joining with "/". It is removed in finally because the dictionary is static and shared
         // with every other test.
         TestEngine.Customization["PlcLogicObject/AutomaticallyCreateApplicationObject"] = false;
         try
         {
            Guid second = ObjectMgr.AddObject(nHandle, deviceGuid, Guid.NewGuid(), factory.Create(), "PLCLogic2", -1);
            factory.ObjectCreated(nHandle, second);
            Assert.Empty(ObjectMgr.GetMetaObjectStub(nHandle, second).SubObjectGuids);
         }
         finally
         {
            TestEngine.Customization.Remove("PlcLogicObject/AutomaticallyCreateApplicationObject");
         }
      }

      [Fact]
      public void TheLanguageModelNamesTheDeviceAndItsIdentification()
      {
         int nHandle = ProjectWithDevice("3.5.3.0", out Guid deviceGuid, out Mock<IDeviceObject> device);
         // The device reports its own meta object, from which the language model reads the device
         // name.
         device.Setup(d => d.MetaObject).Returns(ObjectMgr.GetObjectToRead(nHandle, deviceGuid));
         IObject plcLogic = new PlcLogicObjectFactory().Create();
         Guid plcLogicGuid = ObjectMgr.AddObject(nHandle, deviceGuid, Guid.NewGuid(), plcLogic, "PLCLogic", -1);

         // In the expected text, plclogic-id is the PLC logic object's guid, plclogic is the
         // device's object name, and the identification attributes repeat the Moq values.
         string stModel = ((ILanguageModelProvider)plcLogic).GetLanguageModel();

         Assert.Equal("<language-model plclogic-id=\"" + plcLogicGuid + "\"><application plclogic=\"PLC_3.5.3.0\">"
            + "<device-identification type=\"4096\" target-id=\"0000 0001\" version=\"3.5.3.0\" /></application></language-model>", stModel);
      }
   }
}
