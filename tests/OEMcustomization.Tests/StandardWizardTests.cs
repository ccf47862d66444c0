using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.OEMcustomization.Plugin.PhytonScriptInterface;
using Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.StandardProjectWizard;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace OEMcustomization.Tests
{
   public class StandardWizardTests
   {
      // The new-project command (270) creates the wizard of a template by its type guid: the designer's
      // standard wizard and the platform's device-application wizard are both found as IProjectWizard.
      [Fact]
      public void TheHostCreatesBothProjectWizardsByTheirTypeGuids()
      {
         Assert.IsType<ProjectWizard>(ComponentManager.Singleton.CreateInstance<IProjectWizard>(new System.Guid("{8C4C52BC-F739-48ef-B3F7-598B58B029E6}")));
         Assert.IsType<DeviceAppProjectWizard>(ComponentManager.Singleton.CreateInstance<IProjectWizard>(new System.Guid("{3CDA9A6A-747A-49A2-BAF6-31BD1545E0E0}")));
      }

      /// <summary>A new, empty project in the stand-in's object manager, the primary one (the stand-in cannot create project files).</summary>
      private static Mock<IProject> OpenProject(IObjectManager objectMgr, out int nHandle)
      {
         int nProjectHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         nHandle = nProjectHandle;
         var project = new Mock<IProject>();
         project.SetupGet(p => p.Handle).Returns(nProjectHandle);
         project.SetupProperty(p => p.ActiveApplication);
         OpcUaMappingSymbolConfiguration.Tests.TestProjectManager.Primary = project.Object;
         return project;
      }

      // The standard wizard, started behind the licence check (no Engineering licence is granted here), fills the
      // new project (the stand-in cannot create one, so the test opens it and hands it on where Execute would)
      // with the device chosen: the device's application is made the active one and gets the task configuration
      // whose cyclic main task calls PLC_PRG every 4 ms, watched at 150 % of its cycle as the device asks.
      [Fact]
      public void TheWizardCreatesTheProjectWithTheDeviceItsApplicationAndMainTask()
      {
         foreach (string stPlugIn in new[] { "Lanrovel.PlcDesigner.EngineeringSystemProvider.PlugIn", "PELTELOR.ElreVia.PLCopenXML", "Lanrovel.PlcDesigner.Utilities.Plugin", "Lanrovel.PlcDesigner.LESAdapter.Plugin" })
            Assembly.Load(stPlugIn);
         Assert.False(ComponentManager.Singleton.GetSystemInstance<IEngineeringSystemProvider>().LicenseSupplier.HasLicense(LicenseLevel.Engineering));
         IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         Mock<IProject> project = OpenProject(objectMgr, out int nHandle);
         int nTasksCreated = TestTaskObjectFactory.Created;
         var deviceId = Mock.Of<IDeviceIdentification>(i => i.Type == 4096 && i.Id == "1028 0300" && i.Version == "3.5.0.0");
         var st = Mock.Of<IImplementationObjectFactory>();

         MethodInfo create = typeof(ProjectWizard).GetMethod("CreateProjectWithAllComponents", BindingFlags.Instance | BindingFlags.NonPublic);
         Assert.Same(project.Object, create.Invoke(new ProjectWizard(), new object[] { project.Object, deviceId, st, null, null, true, false, false }));

         IMetaObjectStub Stub(Guid guid) => objectMgr.GetMetaObjectStub(nHandle, guid);
         IMetaObjectStub Child(Guid parent, Type type) => Stub(parent).SubObjectGuids.Select(Stub).Single(s => type.IsAssignableFrom(s.ObjectType));
         IMetaObjectStub device = objectMgr.GetAllObjects(nHandle).Select(Stub).Single(s => s.ParentObjectGuid == Guid.Empty);
         Assert.Equal("Device", device.Name);
         IMetaObjectStub application = Child(Child(device.ObjectGuid, typeof(IPlcLogicObject)).ObjectGuid, typeof(IApplicationObject));
         Assert.Equal(application.ObjectGuid, project.Object.ActiveApplication);
         IMetaObjectStub task = Child(Child(application.ObjectGuid, typeof(ITaskConfigObject)).ObjectGuid, typeof(ITaskObject));
         Assert.Equal("MainTask", task.Name);
         var taskObject = (ITaskObject)objectMgr.GetObjectToRead(nHandle, task.ObjectGuid).Object;
         Assert.Equal(KindOfTask.Cyclic, taskObject.KindOf);
         Assert.Equal("T#4ms", taskObject.Interval);
         Assert.Equal("PLC_PRG", taskObject.POUs[0].Name);
         Assert.Equal(new object[] { true, "6", "ms" }, new object[] { taskObject.Watchdog.Enabled, taskObject.Watchdog.Time, taskObject.Watchdog.TimeUnit });
         Assert.Equal(nTasksCreated + 1, TestTaskObjectFactory.Created);
      }

      // The platform's device-application wizard puts the device in the project and gives the application below its
      // PLC logic (made the active one) a library manager and a task configuration with a cyclic main task.
      [Fact]
      public void TheDeviceApplicationWizardGivesTheApplicationLibraryManagerAndMainTask()
      {
         Assembly.Load("_3S.ElreVia.TargetSettings");
         IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         Mock<IProject> project = OpenProject(objectMgr, out int nHandle);
         var deviceId = Mock.Of<IDeviceIdentification>(i => i.Type == 4096 && i.Id == "1028 0301" && i.Version == "3.5.0.0");

         Guid application = new DeviceAppProjectWizard().AddDeviceApplication(project.Object, deviceId);

         Assert.Equal(application, project.Object.ActiveApplication);
         IMetaObjectStub Stub(Guid guid) => objectMgr.GetMetaObjectStub(nHandle, guid);
         IMetaObjectStub Child(Guid parent, Type type) => Stub(parent).SubObjectGuids.Select(Stub).Single(s => type.IsAssignableFrom(s.ObjectType));
         Assert.True(typeof(IPlcLogicObject).IsAssignableFrom(Stub(Stub(application).ParentObjectGuid).ObjectType));
         Assert.Equal("Library Manager", Child(application, typeof(PELTELOR.ElreVia.LibManObject.ILibManObject)).Name);
         IMetaObjectStub task = Child(Child(application, typeof(ITaskConfigObject)).ObjectGuid, typeof(ITaskObject));
         var taskObject = (ITaskObject)objectMgr.GetObjectToRead(nHandle, task.ObjectGuid).Object;
         Assert.Equal(new object[] { "MainTask", KindOfTask.Cyclic, "T#20ms" }, new object[] { task.Name, taskObject.KindOf, taskObject.Interval });
      }

      // Scripts reach the wizard under the name "lanrovelProjectWizard" once the script engine loads the driver.
      [Fact]
      public void TheScriptDriverHandsTheWizardToScripts()
      {
         var executor = new Mock<IScriptExecutor>();
         new ScriptDriver().OnDriverLoad(executor.Object);
         executor.Verify(e => e.ProvideObjectForScript("lanrovelProjectWizard", It.IsAny<NewProjectWizardScriptObject>()));
      }

      private static IDeviceObject DeviceWith(params string[] items)
      {
         var list = new List<ICustomItem>();
         for (int i = 0; i < items.Length; i += 2)
            list.Add(Mock.Of<ICustomItem>(c => c.Name == items[i] && c.Data == items[i + 1]));
         var customItems = new Mock<ICustomItemList>();
         customItems.As<IEnumerable>().Setup(l => l.GetEnumerator()).Returns(() => list.GetEnumerator());
         return Mock.Of<IDeviceObject>(d => d.CustomItems == customItems.Object);
      }

      // The controller's description gives the wizard its watchdog and its tasks per core; a device without
      // them gets no multicore tasks and no watchdog, and an unknown task type is a cyclic task.
      [Fact]
      public void TheControllersCustomItemsGiveWatchdogAndTasksPerCore()
      {
         StandardWizardUtilities.PlcDeviceCustomOptions options = StandardWizardUtilities.GetPlcDeviceCustomOptions(DeviceWith(
            "WatchDogSettingsForWizard", "<WatchDogSettingsForWizard WatchdogInPercent='150' IsActivated='true'/>",
            "MulticoreSettingsForWizard", "<MulticoreSettingsForWizard MainCore='1' BuscycleTaskName='Bus' BuscycleTaskPriority='0'>" +
               "<Task Core='1' Name='Bus' Group='G1' Priority='1' Type='Cyclic' Interval='1ms'/><Task Core='2' Name='Slow' Group='G2' Priority='5' Type='Freewheeling' Interval='10ms'/></MulticoreSettingsForWizard>"));

         Assert.Equal(150, options.WatchDogSettingsForWizard.WatchdogInPercent);
         Assert.True(options.WatchDogSettingsForWizard.IsActivated);
         Assert.Equal(1, options.MainCore);
         Assert.Equal("Bus", options.MulticoreSettingsForWizard.MulticoreBuscycletaskTaskname);
         Assert.Equal(System.Tuple.Create(2, "Slow", "G2", "5", "Freewheeling", "10ms"), options.MulticoreSettingsForWizard.MulticoreTasksSettings[1]);
         Assert.Equal(KindOfTask.Freewheeling, StandardWizardUtilities.TaskTypeParser("freewheeling"));
         Assert.Equal(KindOfTask.Cyclic, StandardWizardUtilities.TaskTypeParser("unknown"));

         StandardWizardUtilities.PlcDeviceCustomOptions none = StandardWizardUtilities.GetPlcDeviceCustomOptions(DeviceWith("WatchDogSettingsForWizard", "not xml"));
         Assert.Null(none.WatchDogSettingsForWizard);
         Assert.Null(none.MulticoreSettingsForWizard);
         Assert.Null(StandardWizardUtilities.GetPlcDeviceCustomOptions(null));
      }
   }
}
