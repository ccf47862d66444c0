/*
 * Checks that a modular IO-Link master gets a default minimum cycle time in the single SDO of its
 * profile when its port's parameter 1003 gives no cycle time. The port is a device in the object
 * manager that the master's parent connector lists by guid as a module of its adapter.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat.ModularDevice;
using Xunit;

namespace DeviceEditorEthercat.Tests
{
   public class IoLinkPortMendTests
   {
      /// <summary>
      /// Loading the editor assembly in the static constructor puts it in the app domain before any
      /// test of this class runs.
      /// </summary>
      static IoLinkPortMendTests()
      {
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.DeviceEditorEthercat");
      }

      /// <summary>
      /// Wraps one connector in a collection; the lambda hands out a new enumerator on every
      /// GetEnumerator call, so the collection can be walked more than once.
      /// </summary>
      private static IConnectorCollection Connectors(IConnector connector)
      {
         var collection = new Mock<IConnectorCollection>();
         collection.Setup(c => c.GetEnumerator()).Returns(() => new[] { connector }.GetEnumerator());
         return collection.Object;
      }

      [Fact]
      public void APortWithoutCycleTimeGetsTheDefaultMinimumCycleTime()
      {
         TestSystem.Start();
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());

         // An IO-Link port (module type 0xA2) with 16 input bits whose parameter 1003 names no cycle time.
         var portParameters = new Mock<IParameterSet>();
         // Only id 1011 is set up for Contains; on this loose mock any other id gives false from
         // Contains and null from GetParameter, except 1003, which is set up below.
         portParameters.Setup(s => s.Contains(1011)).Returns(true);
         portParameters.Setup(s => s.GetParameter(1011)).Returns(Mock.Of<IParameter>(p => p.Value == "16"));
         portParameters.Setup(s => s.GetParameter(1003)).Returns(Mock.Of<IParameter>(p => p.SubElements == Mock.Of<IDataElementCollection>()));
         var port = Mock.Of<IDeviceObject>(d => d.Connectors == Connectors(Mock.Of<IConnector>(c => c.ModuleType == 0xA2 && c.HostParameterSet == portParameters.Object)));
         Guid portGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), port, "Port", -1);

         var adapters = new Mock<IAdapterList>();
         // The adapter's Modules holds only the port's guid, which is how the master's connector
         // leads to the port device.
         adapters.Setup(a => a.GetEnumerator()).Returns(() => new[] { Mock.Of<IAdapter>(a => a.Modules == new[] { portGuid }) }.GetEnumerator());
         var master = Mock.Of<IDeviceObject>(d => d.MetaObject == Mock.Of<IMetaObject>(m => m.ProjectHandle == nProject)
            && d.DeviceInfo == Mock.Of<IDeviceInfo>(i => i.OrderNumber == "EL6224")
            && d.Connectors == Connectors(Mock.Of<IConnector>(c => c.ConnectorRole == ConnectorRole.Parent && c.Adapters == adapters.Object && c.HostParameterSet == Mock.Of<IParameterSet>())));

         // Single fails unless the profile has exactly one SDO, and the cast requires its Data to
         // be a byte array.
         byte[] data = (byte[])new EL6224Provider().CreateProfile(master).SDOList.Single().Data;

         // The default of 2300 (2.3 ms) gives 23 in the minimum cycle time byte.
         Assert.Equal(23, data[10]);
      }
   }
}
