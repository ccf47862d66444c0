/*
 * Builds a modular slave whose parent connector's adapter lists two IO-Link port devices, creates
 * its profile through the factory registered under the profile guid, and checks the PDOs and SDOs
 * derived from each port's size parameters. Both tests share Slave, which loads a new project,
 * adds the slave at its root and adds the ports as its children. Whether the ports report a
 * plugged device decides between the sizes given and the default values the second test expects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EthercatModularDevice;
using Xunit;

namespace DeviceEditorEthercat.Tests
{
   public class ModularProfileTests
   {
      // The IO-Link master profile that a slave names in host parameter 1000 of its EtherCAT connector.
      private static readonly Guid Balluf = new Guid("{B21562F1-53CF-4B68-882D-1E51D5411CD3}");
      /// <summary>
      /// These are parameter ids, not values: ProductCode is read from the parent connector, and
      /// ReceiveSize and TransmitSize from each port's connector.
      /// </summary>
      private const long ProductCode = 0x40101802, ReceiveSize = 1011, TransmitSize = 1012;

      static ModularProfileTests()
      {
         // Loading the editor assembly here puts it in the app domain before any test of this
         // class asks the component manager for the factory.
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.DeviceEditorEthercat");
      }

      /// <summary>
      /// Returns a parameter set that answers lookups by id from the dictionary and gives null for
      /// a missing id; enumerating it yields nothing.
      /// </summary>
      private static IParameterSet Parameters(Dictionary<long, string> values)
      {
         var set = new Mock<IParameterSet>();
         set.Setup(s => s.Contains(It.IsAny<long>())).Returns<long>(values.ContainsKey);
         set.Setup(s => s.GetParameter(It.IsAny<long>())).Returns<long>(id => values.TryGetValue(id, out string v) ? Mock.Of<IParameter>(p => p.Value == v) : null);
         set.Setup(s => s.GetEnumerator()).Returns(() => new IParameter[0].GetEnumerator());
         return set.Object;
      }

      /// <summary>
      /// The params array is captured by the lambda, so each GetEnumerator call walks the same
      /// connectors from the start.
      /// </summary>
      private static IConnectorCollection Connectors(params IConnector[] connectors)
      {
         var collection = new Mock<IConnectorCollection>();
         collection.Setup(c => c.GetEnumerator()).Returns(() => connectors.GetEnumerator());
         return collection.Object;
      }

      /// <summary>
      /// Adds a device mock under parent and returns the mock. As&lt;ISlotDeviceObject2&gt; is
      /// called before Object is first used, because Moq adds interfaces only until then, and
      /// MetaObject is set up only after AddObject has returned the guid it reports. bPlugged
      /// becomes HasDevice.
      /// </summary>
      private static Mock<IDeviceObject> Device(int nProject, Guid parent, string stName, IConnectorCollection connectors, bool bPlugged = false)
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         var device = new Mock<IDeviceObject>();
         device.As<ISlotDeviceObject2>().SetupGet(d => d.HasDevice).Returns(bPlugged);
         device.SetupGet(d => d.Connectors).Returns(connectors);
         Guid guid = objectMgr.AddObject(nProject, parent, Guid.NewGuid(), device.Object, stName, -1);
         device.SetupGet(d => d.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.ProjectHandle == nProject && m.ObjectGuid == guid));
         return device;
      }

      /// <summary>A slave with two IO-Link port slots: the first module sends 16 bits to the master, the second receives 8.</summary>
      private static IDeviceObject Slave(bool bPlugged)
      {
         TestSystem.Start();
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         var modules = new List<Guid>();
         var adapter = new Mock<IAdapter>();
         // Modules reads the list each time it is called, not when it is set up, so it sees the
         // ports that are added to modules further down.
         adapter.SetupGet(a => a.Modules).Returns(() => modules.ToArray());
         var adapters = new Mock<IAdapterList>();
         adapters.Setup(a => a.GetEnumerator()).Returns(() => new[] { adapter.Object }.GetEnumerator());
         var parent = Mock.Of<IConnector>(c => c.ConnectorRole == ConnectorRole.Parent && c.Adapters == adapters.Object
            && c.HostParameterSet == Parameters(new Dictionary<long, string> { { ProductCode, "7" } }));
         var slave = Device(nProject, Guid.Empty, "Slave", Connectors(parent));
         Guid slaveGuid = slave.Object.MetaObject.ObjectGuid;
         // Two ports in order: the first with ReceiveSize "16", the second with TransmitSize "8";
         // their order in modules is the slot order the profile sees.
         foreach (var sizes in new[] { new Dictionary<long, string> { { ReceiveSize, "16" } }, new Dictionary<long, string> { { TransmitSize, "8" } } })
         {
            var port = Mock.Of<IConnector>(c => c.ModuleType == 1 && c.HostParameterSet == Parameters(sizes));
            // Each port is added as a child of the slave, and the guid it gets goes into the
            // adapter's module list.
            modules.Add(Device(nProject, slaveGuid, "Port", Connectors(port), bPlugged).Object.MetaObject.ObjectGuid);
         }
         return slave.Object;
      }

      [Fact]
      public void ProfileOfTheSlaveGetsPdosAndSdosOfItsPorts()
      {
         // CreateInstance with the profile guid gives the component registered under it, which the
         // cast requires to implement IModularDeviceProfileFactory.
         var factory = (IModularDeviceProfileFactory)ComponentManager.Singleton.CreateInstance(Balluf);
         IModularDeviceProfile profile = factory.CreateProfile(Slave(true));

         // Port 1 receives two input bytes (TxPDO 0x1A00), port 2 sends one output byte plus a filler (RxPDO 0x1601).
         IPDO input = profile.PDOList.Single(p => p.Index == 0x1A00);
         Assert.Equal(EthercatPDOType.TX, input.IOType);
         Assert.Equal(new uint[] { 0x6000, 0x6000 }, input.Entries.Select(e => e.Index));
         IPDO output = profile.PDOList.Single(p => p.Index == 0x1601);
         Assert.Equal(EthercatPDOType.RX, output.IOType);
         Assert.Equal(new uint[] { 0x7010, 0 }, output.Entries.Select(e => e.Index));
         // Only the entry count of PDO 0x1A80 is checked.
         Assert.Equal(2, profile.PDOList.Single(p => p.Index == 0x1A80).Entries.Count);

         // Digital ports: input port gets master control 1, output port 2; the lengths follow.
         object Data(uint index, ushort sub) => profile.SDOList.Single(s => s.Index == index && s.SubIndex == sub).Data;
         // Convert.ToInt32 lets the comparison with int work whatever integral type the SDO
         // stores.
         int Sdo(uint index, ushort sub) => Convert.ToInt32(Data(index, sub));
         Assert.Equal(1, Sdo(0x8000, 40));
         Assert.Equal(1, Sdo(0x8000, 36));
         Assert.Equal(2, Sdo(0x8010, 40));
         Assert.Equal(1, Sdo(0x8010, 37));

         // The slot configuration: module count, then the module id of each slot from the product code.
         byte[] slots = (byte[])Data(0xF070, 0);
         // Worked layout: the count 2 takes the two bytes 2 and 0, then each of the two slots
         // takes four bytes, whose last two, 7 and 0, match the "7" in ProductCode.
         Assert.Equal(new byte[] { 2, 0, 0x02, 0x15, 7, 0, 0x02, 0x15, 7, 0 }, slots);
      }

      [Fact]
      public void PortsOfEmptySlotsGetTheDefaultMasterControlAndInputLength()
      {
         var factory = (IModularDeviceProfileFactory)ComponentManager.Singleton.CreateInstance(Balluf);
         IModularDeviceProfile profile = factory.CreateProfile(Slave(false));
         object Data(uint index, ushort sub) => profile.SDOList.Single(s => s.Index == index && s.SubIndex == sub).Data;
         int Sdo(uint index, ushort sub) => Convert.ToInt32(Data(index, sub));
         // With neither port reporting a device, port 2 (0x8010) gets master control 3 where the
         // plugged run gave 2, and input length 8.
         Assert.Equal(3, Sdo(0x8010, 40));
         Assert.Equal(8, Sdo(0x8010, 36));
         // A device outside a project gets no PDOs or SDOs.
         Assert.Empty(factory.CreateProfile(Mock.Of<IDeviceObject>()).PDOList);
      }
   }
}
