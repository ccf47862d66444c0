/*
 * Checks CanEdsFile on a small CANopen EDS text written to a temporary file: product name, device
 * type, data types and access of objects, boot-up and heartbeat flags, COB-ID formulas, SDO
 * channel support, and refusal of a file without a [DeviceInfo] section.
 */
using System.IO;
using PELTELOR.ElreVia.EdsFiles;
using PELTELOR.ElreVia.EdsFiles.Extensions;
using Xunit;

namespace PlatformLibraries.Tests
{
   public class EdsFileTests
   {
      /// <summary>
      /// Lists objects 0x1000 and 0x1001 as mandatory and 0x1017 as optional, each with its own
      /// section giving name, CANopen data type code, access and in two cases a default value.
      /// </summary>
      private const string Eds =
         "[DeviceInfo]\r\nVendorNumber=0x3B\r\nProductNumber=0x1234\r\nProductName= \"Test Drive\" \r\nSimpleBootUpSlave=1\r\n" +
         "[MandatoryObjects]\r\nSupportedObjects=2\r\n1=0x1000\r\n2=0x1001\r\n" +
         "[OptionalObjects]\r\nSupportedObjects=1\r\n1=0x1017\r\n" +
         "[1000]\r\nParameterName=Device type\r\nDataType=0x0007\r\nAccessType=ro\r\nDefaultValue=0x00020192\r\n" +
         "[1001]\r\nParameterName=Error register\r\nDataType=0x0005\r\nAccessType=ro\r\n" +
         "[1017]\r\nParameterName=Producer heartbeat time\r\nDataType=0x0006\r\nAccessType=rw\r\nDefaultValue=0\r\n";

      [Fact]
      public void AnEdsFileIsReadWithItsObjectsTypesAndAccess()
      {
         string stPath = Path.Combine(Path.GetTempPath(), "PlatformLibrariesTests_" + Path.GetRandomFileName() + ".eds");
         File.WriteAllText(stPath, Eds);
         try
         {
            var eds = new CanEdsFile(stPath);

            Assert.True(eds.IsCANopenEDS);
            // The spaces and quotes around the ProductName value are stripped.
            Assert.Equal("Test Drive", eds.GetProductName());
            // The device type is the DefaultValue of object 0x1000.
            Assert.Equal(0x00020192u, eds.GetDeviceType());
            // Data type code 0x0007 maps to TYPE_UDINT and 0x0006 to TYPE_UINT; -1 is passed as
            // the subindex for these plain objects.
            Assert.Equal(CanTypeclass.TYPE_UDINT, eds.GetDataType(0x1000, -1));
            Assert.Equal(CanTypeclass.TYPE_UINT, eds.GetDataType(0x1017, -1));
            Assert.Equal(AccessType.ACCESS_RW, eds.GetAccessType(0x1017, -1));
            Assert.Equal(AccessType.ACCESS_RO, eds.GetAccessType(0x1001, -1));
            Assert.True(eds.IsSimpleBootUpSlave());
            // Object 0x1017, the producer heartbeat time, is listed among the optional objects.
            Assert.True(eds.SupportsHeartbeatProducing());
            // $NODEID is replaced by the node number, so 0x180 + 5 gives 0x185, that is 389.
            Assert.Equal(0x180u + 5, eds.CalcCobID("$NODEID+0x180", 5));
         }
         finally
         {
            File.Delete(stPath);
         }
      }

      [Fact]
      public void OnlyTheDefaultSdoServerIsNoMultipleSdoChannelSupport()
      {
         string stPath = Path.Combine(Path.GetTempPath(), "PlatformLibrariesTests_" + Path.GetRandomFileName() + ".eds");
         File.WriteAllText(stPath, Eds);
         try
         {
            // The file lists no objects beyond 0x1000, 0x1001 and 0x1017, so no SDO channel
            // besides the default one is declared.
            Assert.False(new CanEdsFile(stPath).SupportsMultipleSDOChannels());
         }
         finally
         {
            File.Delete(stPath);
         }
      }

      [Fact]
      public void AFileWithoutDeviceInfoIsRefused()
      {
         string stPath = Path.Combine(Path.GetTempPath(), "PlatformLibrariesTests_" + Path.GetRandomFileName() + ".eds");
         File.WriteAllText(stPath, "[Other]\r\nA=1\r\n");
         try
         {
            // Assert.Throws needs exactly System.Exception here, not a type derived from it.
            Assert.Throws<System.Exception>(() => new CanEdsFile(stPath));
         }
         finally
         {
            File.Delete(stPath);
         }
      }
   }
}
