/*
 * Checks how EtherNet/IP connections are read from the adapter's EDS file and how they round-trip
 * through the host parameters. The first test decodes the settings of the file's two connection
 * entries. The second saves edited copies plus a generic connection and reads them back, then
 * saves fewer connections to see the surplus parameters removed. Both build the adapter through
 * CipTargetPagesTests.Adapter, so they share its Drive.eds file and its starting parameters.
 */
using System.Collections;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using Xunit;

namespace DeviceEditorCIP.Tests
{
   public class CipConnectionStorageTests
   {
      [Fact]
      public void EdsEntryBitsGiveApplicationTypeRealTimeFormatsAndNetworkParameters()
      {
         var device = new EthernetIPDevice(CipTargetPagesTests.Adapter(new HostParameters()));
         var connections = device.EDSFile.ConnectionManager.Connections;
         // The order follows the EDS file: index 0 is the exclusive owner entry, index 1 the
         // input-only entry.
         EthernetIpConnection owner = connections[0], inputOnly = connections[1];

         Assert.Equal(ApplicationType.EXCLUSIVEOWNER, owner.ApplicationType);
         Assert.True(owner.SupportedTransportClasses.Class1);
         Assert.Equal(TransmissionTriggerType.CYCLIC, owner.ProductionTriggerType);
         // Originator-to-target data carries a 32-bit run/idle header, while target-to-originator
         // data is pure data.
         Assert.Equal(RealTimeFormatType.RUN_IDLE_32BIT, owner.OtRealTimeFormat);
         Assert.Equal(RealTimeFormatType.PURE_DATA, owner.ToRealTimeFormat);
         Assert.Equal(ConnectionType.POINT2POINT, owner.OtNetworkConnectionParameters.ConnectionType);
         Assert.Equal(ConnectionType.MULTICAST, owner.ToNetworkConnectionParameters.ConnectionType);
         Assert.Equal(ConnectionPriority.SCHEDULED, owner.ToNetworkConnectionParameters.Priority);
         Assert.Equal(ApplicationType.INPUTONLY, inputOnly.ApplicationType);
         // An input-only connection sends only a heartbeat in the originator-to-target direction.
         Assert.Equal(RealTimeFormatType.HEARTBEAT, inputOnly.OtRealTimeFormat);
      }

      [Fact]
      public void SavedConnectionsReadBackWithTheirSettingsAndFewerRemoveTheRest()
      {
         var host = new HostParameters();
         var device = new EthernetIPDevice(CipTargetPagesTests.Adapter(host));
         var eds = device.EDSFile.ConnectionManager.Connections;
         // The editors change copies of the EDS file's connections.
         var owner = new EthernetIpConnection(null);
         owner.Clone(eds[0]);
         owner.Rpi = 20;
         owner.TimeoutMultiplier = 2;
         owner.ToNetworkConnectionParameters.ConnectionType = ConnectionType.POINT2POINT;
         var generic = new EthernetIpConnection(null);
         // GenericConnection turns this copy into a generic connection with no EDS entry behind
         // it.
         generic.GenericConnection();
         generic.OtSize = 6;
         // The save order decides the numbers read back: owner 1, input only 2, generic 3.
         device.SaveAllConnectionsToConfig(device.Connector, new ArrayList { owner, eds[1], generic });

         var read = device.ReadAllConnectionsFromConfig(device.Connector).Cast<EthernetIpConnection>().ToList();
         Assert.Equal(new[] { "Exclusive Owner", "Input Only", "Generic connection" }, read.Select(c => c.ConnectionName));
         Assert.Equal(new ushort[] { 1, 2, 3 }, read.Select(c => c.ConnectionNumber));
         Assert.Equal(20u, read[0].Rpi);
         Assert.Equal(2, read[0].TimeoutMultiplier);
         Assert.Equal(ConnectionType.POINT2POINT, read[0].ToNetworkConnectionParameters.ConnectionType);
         // The consuming assembly comes back linked by its name "Outputs".
         Assert.Equal("Outputs", read[0].ConsumingAssembly.Name);
         Assert.Equal(ApplicationType.INPUTONLY, read[1].ApplicationType);
         Assert.True(read[2].IsGenericConnection);
         Assert.Equal(6u, read[2].OtSize);

         // Saves one connection where three were stored.
         device.SaveAllConnectionsToConfig(device.Connector, new ArrayList { read[0] });
         // The count parameter holds the number of saved connections, here "1".
         Assert.Equal("1", host[0x10000000].Value);
         // The ids carry the connection number in their low digits, so 0x10000002 and 0x10002002
         // belong to connection 2, and 0x10000003 and 0x10003003 to connection 3; none of them may
         // remain.
         Assert.DoesNotContain(host.Ids, id => id == 0x10000002 || id == 0x10000003 || id == 0x10002002 || id == 0x10003003);
         // Only one subsection remains under "Connections", named after the kept connection.
         Assert.Equal(new[] { "Exclusive Owner" }, host.Sections.Single(s => s.Name == "Connections").SubSections.Select(s => s.Name));
      }
   }
}
