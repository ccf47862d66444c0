using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GvlObject.Tests;
using Lanrovel.PlcDesigner.ComponentDirectory.Contracts;
using Lanrovel.PlcDesigner.ComponentDirectory.Plugin.Generator;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace ComponentDirectory.Tests
{
   public class ComponentDirectoryTests
   {
      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      private static readonly int nHandle;

      /// <summary>
      /// The plug-ins (this part and the parts it uses) sit beside the tests; the host creates the component
      /// directory plug-in as its system instance. It starts itself only inside the designer's process, so the
      /// tests start it as it starts there. The project is the primary one.
      /// </summary>
      static ComponentDirectoryTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ComponentDirectoryTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         Directory.CreateDirectory(TestProjectManager.Folder);
         nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", TestProjectManager.Folder);
         TestProjectManager.PrimaryHandle = nHandle;
         IAssetManagementPlugin plugIn = ComponentManager.Singleton.GetSystemInstance<IAssetManagementPlugin>();
         plugIn.GetType().GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugIn, null);
      }

      private static Guid Add(Guid parent, IObject obj, string stName) => ObjectMgr.AddObject(nHandle, parent, Guid.NewGuid(), obj, stName, -1);

      /// <summary>A device of the type; the custom items are those its device description gives the project.</summary>
      private static IDeviceObject Device(int nType, string stName, string stVendor, List<ICustomItem> customItems = null, IConnector connector = null)
      {
         var list = new Mock<ICustomItemList>();
         list.Setup(l => l.GetEnumerator()).Returns(() => (customItems ?? new List<ICustomItem>()).ToArray().GetEnumerator());
         var device = new Mock<IDeviceObject> { DefaultValue = DefaultValue.Mock };
         device.SetupProperty(d => d.MetaObject);
         device.Setup(d => d.DeviceIdentification.Type).Returns(nType);
         device.Setup(d => d.DeviceIdentification.Id).Returns("0000 " + nType);
         device.Setup(d => d.DeviceIdentification.Version).Returns("1.2.0.0");
         device.Setup(d => d.DeviceInfo.Name).Returns(stName);
         device.Setup(d => d.DeviceInfo.Vendor).Returns(stVendor);
         device.Setup(d => d.DeviceInfo.OrderNumber).Returns("E" + nType);
         device.Setup(d => d.CustomItems).Returns(list.Object);
         device.Setup(d => d.Connectors).Returns(Mock.Of<IConnectorCollection>(c => c.Count == (connector == null ? 0 : 1) && c[0] == connector));
         return device.Object;
      }

      private static ICustomItem HwComponentList(bool bCreate) =>
         Mock.Of<ICustomItem>(c => c.Name == "DevDescProject" && c.Data == "<DevDescProject><CreateHwComponentList>" + bCreate + "</CreateHwComponentList></DevDescProject>");

      /// <summary>
      /// A controller with its logic and application, an EtherCAT master with a slave, and below the slave an I/O
      /// module and a drive.
      /// </summary>
      private static (Guid Plc, Guid Application, Guid Master, Guid Slave, Guid Module, Guid Drive) Controller(List<ICustomItem> customItems)
      {
         Guid plc = Add(Guid.Empty, Device(4096, "Controller 3200", "Lan'rovel", customItems), "PLC");
         Guid application = Add(Add(plc, Mock.Of<IObject>(), "Plc_Logic"), Mock.Of<IApplicationObject>(), "Application");
         Guid master = Add(plc, Device(64, "EtherCAT Master", "Lanrovel"), "EtherCAT_Master");
         Guid slave = Add(master, Device(65, "i950", "Lanrovel"), "Axis_1");
         Guid module = Add(slave, Device(68, "Digital input 4x", "Lanrovel"), "DI_1");
         Guid drive = Add(slave, Device(1025, "Drive", "Lanrovel"), "SM_Drive");
         return (plc, application, master, slave, module, drive);
      }

      /// <summary>The text of the component list below the application; null where there is none.</summary>
      private static string ListText(Guid application)
      {
         Guid gvl = ObjectMgr.GetAllObjects(nHandle).FirstOrDefault(guid =>
            ObjectMgr.GetMetaObjectStub(nHandle, guid).ParentObjectGuid == application && ObjectMgr.GetMetaObjectStub(nHandle, guid).Name == CodeGenerator.GvlName);
         return gvl == Guid.Empty ? null : ((ITextVarDeclObject)((IGVLObject)ObjectMgr.GetObjectToRead(nHandle, gvl).Object).Interface).TextDocument.Text;
      }

      /// <summary>The host's object manager raises its event, as after a change of the project.</summary>
      private static void Raise(string stEvent, EventArgs e)
      {
         var handler = (Delegate)ObjectMgr.GetType().GetField(stEvent, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ObjectMgr);
         handler?.DynamicInvoke(ObjectMgr, e);
      }

      /// <summary>
      /// The project structure tells the plug-in of a completed transaction's change (the stand-in's structure
      /// keeps no listeners, so the test hands the change on as the host's does).
      /// </summary>
      private static void TransactionCompleted(PSChangeAction action, IPSNode node)
      {
         IAssetManagementPlugin plugIn = ComponentManager.Singleton.GetSystemInstance<IAssetManagementPlugin>();
         IPSChange change = Mock.Of<IPSChange>(c => c.Action == action && c.AffectedNode == node);
         plugIn.GetType().GetMethod("Ps_TransactionCompleted", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(plugIn, new object[] { null, new PSChangedEventArgs(new[] { change }) });
      }

      // The host creates the plug-in; before an application compiles, the list of its controller's hardware is
      // written below it: the controller, the EtherCAT slave and the I/O module, each marked with its object guid,
      // as name/value rows of its category and device data (quotes escaped); the master and the drive are no
      // hardware components. A second compile with nothing changed leaves the project as it is.
      [Fact]
      public void BeforeACompileTheApplicationGetsItsControllersHardwareList()
      {
         Assert.Equal("Lanrovel.PlcDesigner.ComponentDirectory.Plugin.PlugIn", ComponentManager.Singleton.GetSystemInstance<IAssetManagementPlugin>().GetType().FullName);
         var controller = Controller(new List<ICustomItem> { HwComponentList(true) });

         CodeGenerator.OnBeforeCompile(controller.Application);

         string text = ListText(controller.Application);
         Assert.StartsWith("{attribute 'qualified_only'}\nVAR_GLOBAL CONSTANT\n", text);
         Assert.Contains("\t// #" + controller.Plc + "#\n\tPLC : ARRAY[1..7, 0..1] OF STRING := ['Category', 'Controller', 'Name', 'Controller 3200', "
            + "'Vendor', 'Lan$'rovel', 'OrderNumber', 'E4096', 'Type', '4096', 'Id', '0000 4096', 'Version', '1.2.0.0'];\n", text);
         Assert.Contains("\t// #" + controller.Slave + "#\n\tAxis_1 : ARRAY[1..7, 0..1] OF STRING := ['Category', 'EtcSlave', 'Name', 'i950', ", text);
         Assert.Contains("\t// #" + controller.Module + "#\n\tDI_1 : ARRAY[1..7, 0..1] OF STRING := ['Category', 'I/O Module', ", text);
         Assert.DoesNotContain(controller.Master.ToString(), text);
         Assert.DoesNotContain(controller.Drive.ToString(), text);
         Assert.EndsWith("END_VAR\n", text);

         DateTime lastChange = ObjectMgr.GetLastChange(nHandle);
         CodeGenerator.OnBeforeCompile(controller.Application);
         Assert.Equal(lastChange, ObjectMgr.GetLastChange(nHandle));
      }

      // The host tells the plug-in that the controller was updated: its list is renewed (a removed module leaves
      // it); once the device description no longer asks for the list, the list is removed.
      [Fact]
      public void AnUpdatedControllerRenewsItsListOrRemovesIt()
      {
         var customItems = new List<ICustomItem> { HwComponentList(true) };
         var controller = Controller(customItems);
         var deviceManager = (TestDeviceManager)ComponentManager.Singleton.GetSystemInstance<IDeviceManager>();
         IDeviceIdentification identification = ((IDeviceObject)ObjectMgr.GetObjectToRead(nHandle, controller.Plc).Object).DeviceIdentification;

         deviceManager.RaiseDeviceUpdated(nHandle, controller.Plc, identification);
         Assert.Contains("#" + controller.Module + "#", ListText(controller.Application));

         ObjectMgr.RemoveObject(nHandle, controller.Module);
         deviceManager.RaiseDeviceUpdated(nHandle, controller.Plc, identification);
         Assert.DoesNotContain("#" + controller.Module + "#", ListText(controller.Application));
         Assert.Contains("#" + controller.Slave + "#", ListText(controller.Application));

         customItems[0] = HwComponentList(false);
         deviceManager.RaiseDeviceUpdated(nHandle, controller.Plc, identification);
         Assert.Null(ListText(controller.Application));
      }

      // A slave added below the master is listed once the transaction completes, the generation allowed as an
      // online change while the controller is used online. A slave being removed has the device hosting its
      // connector recorded; once removed, that host's controller list is renewed without it.
      [Fact]
      public void AddedAndRemovedSlavesRenewTheControllersList()
      {
         var controller = Controller(new List<ICustomItem> { HwComponentList(true) });
         var online = (TestOnlineUIServices)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.OnlineUI.IOnlineUIServices5>();
         IDeviceObject master = (IDeviceObject)ObjectMgr.GetObjectToRead(nHandle, controller.Master).Object;
         Guid slave = Add(controller.Master, Device(65, "i950", "Lanrovel", connector: Mock.Of<IConnector3>(c => c.GetHost() == master)), "Axis_2");

         online.UsedOnline = true;
         TransactionCompleted(PSChangeAction.Add, ObjectMgr.GetProjectStructure(nHandle).FindNode(slave, true));
         online.UsedOnline = false;
         Assert.Contains("\t// #" + slave + "#\n\tAxis_2 : ARRAY[1..7, 0..1] OF STRING := ['Category', 'EtcSlave', ", ListText(controller.Application));
         Assert.Equal(new[] { "Begin", "End" }, online.Calls);

         Raise("ObjectRemoving", new ObjectCancelEventArgs(nHandle, slave, -1));
         ObjectMgr.RemoveObject(nHandle, slave);
         TransactionCompleted(PSChangeAction.Remove, Mock.Of<IPSNode>(n => n.ProjectHandle == nHandle && n.ObjectGuid == slave && n.ObjectType == typeof(IDeviceObject)));

         Assert.DoesNotContain("#" + slave + "#", ListText(controller.Application));
         Assert.Contains("#" + controller.Slave + "#", ListText(controller.Application));
      }

      // A transaction whose first change removes a device the plug-in recorded nothing for still lists the slave
      // added in its next change.
      [Fact]
      public void AnUnrecordedRemovalLeavesTheRestOfItsTransactionHandled()
      {
         var controller = Controller(new List<ICustomItem> { HwComponentList(true) });
         Guid slave = Add(controller.Master, Device(65, "i950", "Lanrovel"), "Axis_3");
         IPSChange removal = Mock.Of<IPSChange>(c => c.Action == PSChangeAction.Remove
            && c.AffectedNode == Mock.Of<IPSNode>(n => n.ProjectHandle == nHandle && n.ObjectGuid == Guid.NewGuid() && n.ObjectType == typeof(IDeviceObject)));
         IPSChange addition = Mock.Of<IPSChange>(c => c.Action == PSChangeAction.Add && c.AffectedNode == ObjectMgr.GetProjectStructure(nHandle).FindNode(slave, true));
         IAssetManagementPlugin plugIn = ComponentManager.Singleton.GetSystemInstance<IAssetManagementPlugin>();
         plugIn.GetType().GetMethod("Ps_TransactionCompleted", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(plugIn, new object[] { null, new PSChangedEventArgs(new[] { removal, addition }) });

         Assert.Contains("\t// #" + slave + "#\n\tAxis_3 : ARRAY[1..7, 0..1] OF STRING := ['Category', 'EtcSlave', ", ListText(controller.Application));
      }

      // A controller whose device description does not ask for the list gets none when its application compiles.
      [Fact]
      public void AControllerWhoseDescriptionDoesNotAskForTheListGetsNone()
      {
         var controller = Controller(new List<ICustomItem>());

         CodeGenerator.OnBeforeCompile(controller.Application);

         Assert.Null(ListText(controller.Application));
      }
   }
}
