/*
 * Checks that the component manager's task map sort, created from a type guid, reorders the
 * mapping list of a device that has a child connector of module type 101 by parameter id and then
 * bit offset, while the list of a device with a type 49 connector keeps its order. Mocked
 * providers tie each mapping list to a device guid. The test device manager's static dictionary
 * ties that guid to a mocked device info whose connectors the sort can query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditorCIP.Tests
{
   public class CipTaskMapSortTests
   {
      /// <summary>
      /// Runs once, before the first test of the class, so these assemblies are loaded into the
      /// process before the component manager is asked for instances.
      /// </summary>
      static CipTaskMapSortTests()
      {
         System.Reflection.Assembly.Load("Core");
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.DeviceEditorCIP");
      }

      /// <summary>
      /// Builds a provider whose IoProvider.GetMetaObject().ObjectGuid is the given guid, which is
      /// the only link from a mapping list to a device in TestDeviceManager.Devices.
      /// </summary>
      private static ITaskMappingInfo Provider(Guid guid) =>
         Mock.Of<ITaskMappingInfo>(i => i.IoProvider == Mock.Of<IIoProvider>(p => p.GetMetaObject() == Mock.Of<IMetaObject>(m => m.ObjectGuid == guid)));

      /// <summary>A device whose only connector has the module type and role.</summary>
      private static IDeviceManagerInfo Device(int nModuleType, ConnectorRole role)
      {
         var info = new Mock<IDeviceManagerInfo>();
         // This catch-all setup must come before the specific one: Moq uses the last matching
         // setup, so any other type and role gets an empty list. With the two setups swapped,
         // every query would come back empty.
         info.Setup(i => i.FindConnectors(It.IsAny<int>(), It.IsAny<ConnectorRole?>())).Returns(new List<IConnector>());
         info.Setup(i => i.FindConnectors(nModuleType, role)).Returns(new List<IConnector> { Mock.Of<IConnector>() });
         return info.Object;
      }

      /// <summary>
      /// The entries are deliberately out of order (2/0, 1/8, 1/0), so a sort by id and then offset
      /// gives 1/0, 1/8, 2/0, and an untouched list still reads 2/0, 1/8, 1/0.
      /// </summary>
      private static List<ITaskMapping> Mappings() => new List<ITaskMapping>
      {
         Mock.Of<ITaskMapping>(m => m.ParameterId == 2 && m.ParameterBitOffset == 0),
         Mock.Of<ITaskMapping>(m => m.ParameterId == 1 && m.ParameterBitOffset == 8),
         Mock.Of<ITaskMapping>(m => m.ParameterId == 1 && m.ParameterBitOffset == 0),
      };

      /// <summary>
      /// The task map sort (created by the host from its type guid) orders the mappings of a remote adapter, which the
      /// CIP notification's buffer holds, by parameter and bit offset; another device's mappings keep their order.
      /// </summary>
      [Fact]
      public void MappingsOfARemoteAdapterAreSortedByParameterAndBit()
      {
         // Creates the system instances, including the test host's device manager, that the sort
         // looks devices up through.
         ComponentManager.Singleton.CreateSystemInstances();
         Guid adapter = Guid.NewGuid(), other = Guid.NewGuid();
         TestDeviceManager.Devices[adapter] = Device(101, ConnectorRole.Child);   // a remote adapter's connector
         TestDeviceManager.Devices[other] = Device(49, ConnectorRole.Child);
         var taskMaps = new Dictionary<ITaskMappingInfo, List<ITaskMapping>> { [Provider(adapter)] = Mappings(), [Provider(other)] = Mappings() };

         var factory = (ISortTaskMapFactory)ComponentManager.Singleton.CreateInstance(new Guid("{E1004435-EF58-4458-96B9-1645EAE9D3DB}"));
         factory.SortTaskMappings(null, taskMaps, true, Guid.Empty);

         // lists[0] is the adapter's list and lists[1] the other's, because the dictionary was
         // only added to. The result is read back from the same dictionary, so the sort must
         // reorder the lists or replace the values in place.
         List<ITaskMapping>[] lists = taskMaps.Values.ToArray();
         Assert.Equal(new[] { "1/0", "1/8", "2/0" }, lists[0].Select(m => m.ParameterId + "/" + m.ParameterBitOffset));
         Assert.Equal(new[] { "2/0", "1/8", "1/0" }, lists[1].Select(m => m.ParameterId + "/" + m.ParameterBitOffset));
         // The device table is static, so it is emptied here to keep these devices out of later
         // tests.
         TestDeviceManager.Devices.Clear();
      }
   }
}
